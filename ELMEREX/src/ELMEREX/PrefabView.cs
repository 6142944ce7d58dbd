/*
 * Drives a slot-machine lottery screen. On opening it builds one reel per default prop slot out of
 * the lottery goods' icons, renders the 3D reels through a temporary render texture into a UI
 * image, and asks the server for free-draw info. A draw request's "Lottery" reply stores
 * show_reward and reward, then starts the reels one after another through timers. UpdateView steps
 * each reel through its states. When all reels are idle again it shows the reward effect, and one
 * timer later the reward popup, the matching-item frames and the extra prop models. Back removes
 * the timers, reels and texture and returns to the main view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    public class PrefabView : BaseView
    {

        private PrefabPresent _present;

        private MainPresent main_present;
        private PopMenuPresent popMP;
        private UserPresent user_present;

        private bool DontTouch;

        /// <summary>
        /// True from the moment a draw result starts the reels until UpdateView sees every reel
        /// idle again; while it is set, the get, buy and delete buttons do nothing.
        /// </summary>
        private bool _laba;

        public Transform cloneObj;

        public float speed;
        private RawImage cube_image;

        /// <summary>
        /// One Animator per reel, in build order; index i matches the child named i under
        /// prefabCube and the entry show_reward[i].
        /// </summary>
        private List<Animator> centerObjList;

        /// <summary>
        /// Spin state per reel, parallel to centerObjList: 0 idle, 1 waiting for its start timer, 2
        /// playing "start", 3 stopping, 4 playing "end".
        /// </summary>
        private List<int> centerObjState;

        private Animator labaji;

        /// <summary>
        /// Smallest number of equal results that earns the frame effect in CheckHaveSameItem.
        /// </summary>
        private int sameMinCount = 3;

        private int extraFreeTime;
        /// <summary>
        /// Server timestamp at which the next free draw opens; RefreshFreeTime compares it with
        /// TimeManager.Instance.ServerTimeStamp.
        /// </summary>
        private int nextFreeTime;
        private int tempTime;
        private int hour;
        private int minute;
        private int second;
        /// <summary>
        /// Reused for the countdown text; each refresh empties it and refills it.
        /// </summary>
        private StringBuilder sb;

        /// <summary>
        /// Result good id per reel from the last draw, indexed like centerObjList.
        /// </summary>
        private List<int> show_reward;
        /// <summary>
        /// Width of one icon face; together with the goods count it sets the reel radius in
        /// CreateAllLaba.
        /// </summary>
        private float objWidth = 1.46f;
        private pbKvs reward;

        public Vector3 rotataAxis;

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            var r = base.Init(name, pre, root);
            _present = pre as PrefabPresent;
            InitOnce();
            return r;
        }

        /// <summary>
        /// Switches rendering to the lottery camera and cube while the view shows, and Hide
        /// reverses the same three toggles. Both read main_present, which is fetched in Init, so
        /// they need the view to have been opened first.
        /// </summary>
        public override void Display()
        {
            main_present.mainScene.laba_cam.gameObject.SetActive(true);
            main_present.mainScene.CubeCamera.gameObject.SetActive(false);
            main_present.mainScene.prefabCube.gameObject.SetActive(true);
            base.Display();
        }

        public override void Hide()
        {
            main_present.mainScene.laba_cam.gameObject.SetActive(false);
            main_present.mainScene.prefabCube.gameObject.SetActive(false);
            main_present.mainScene.CubeCamera.gameObject.SetActive(true);
            base.Hide();
        }

        /// <summary>
        /// Wiring that runs once per instance: the open and close handlers and the back button. The
        /// other buttons and the message listeners are registered again in OnViewOpen on each
        /// opening.
        /// </summary>
        private void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            RigisterButtonObjectEvent(root.GetGO("BackBtn"), ClickBackBtn);
            sb = new StringBuilder();
            cube_image = root.GetGO("Cube").GetComponent<RawImage>();
        }

        private void OnViewOpen(BaseView v)
        {
            Init();
            RigisterButtonObjectEvent(root.GetGO("CanBuy"), ClickBuyBtn);
            RigisterButtonObjectEvent(root.GetGO("CanGet"), ClickGetBtn);
            RigisterButtonObjectEvent(root.GetGO("tip"), ClickOpenTip);
            RigisterButtonObjectEvent(root.GetGO("tip_close"), ClickOpenTip);
            // These listeners are removed in OnViewClose, so replies are handled only while the
            // view is open.
            MessageCenter.AddMsgListener("Lottery", ClickBuyBtnCallBack);
            MessageCenter.AddMsgListener("LotteryInfo", GetLotteryInfo);
            main_present.ShowHideSceneObject(false);
            main_present.ShowHideSceneViewObject(true);
        }

        private void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("Lottery", ClickBuyBtnCallBack);
            MessageCenter.RemoveMsgListener("LotteryInfo", GetLotteryInfo);
            // Lifts the gold-update block if the view closes during a draw, before
            // UpdateFinishCallBack could clear it.
            popMP.BlockAutoGoldUpdate = false;

            TimeManager.Instance.RemoveTimer("PrefabFreeTime");
            TimeManager.Instance.RemoveTimer("PrefabFinish");
        }

        /// <summary>
        /// The presenters and the reel Animator are looked up first because the render texture,
        /// reel building and Display below all go through main_present.
        /// </summary>
        private void Init()
        {
            PresenterMgr.Instance.OpenView("popmenu");
            DontTouch = false;
            if (main_present == null)
            {
                main_present = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
            }
            if (popMP == null)
            {
                popMP = PresenterMgr.Instance.GetPresenter<PopMenuPresent>("popmenu");
            }
            if (user_present == null)
            {
                user_present = PresenterMgr.Instance.GetPresenter("user") as UserPresent;
            }
            if (labaji == null)
            {
                labaji = main_present.mainScene.prefabCube.Find("laba_dynamic_01").GetComponent<Animator>();
            }
            // Asks for free-draw info; the answer arrives as the "LotteryInfo" message handled by
            // GetLotteryInfo.
            _present.GetLotteryInfo();

            // Screen-sized temporary texture with a 24-bit depth buffer. The lottery camera draws
            // into it and the Cube RawImage shows it; ClickBackBtn hands it back.
            main_present.mainScene.laba_RendTex = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
            main_present.mainScene.laba_cam.targetTexture = main_present.mainScene.laba_RendTex;
            cube_image.texture = main_present.mainScene.laba_RendTex;
            (root.GetGO("Reward").transform as RectTransform).anchoredPosition = GameUtil.World2UI(main_present.mainScene.laba_cam, main_present.mainScene.prefabCube.Find("GoldCount").position);
            // The reward label has just been placed over the scene's GoldCount point, projected
            // through the lottery camera; it stays hidden until ShowRewardAndEff.
            root.GetGO("Reward").SetActive(false);

            SetRoundLeft();
            InitAllData();
            Display();
            root.GetGO("Tips").SetActive(false);
            // Cost icons and price come from lottery_cost: element 0 is an item id, as in
            // Data.Items and CheckEnoughCoin, and element 1 is the amount charged.
            root.allItemChildren[0].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Items[Data.Constant.lottery_cost[0]].icon);
            root.allItemChildren[0].imgList[1].sprite = root.allItemChildren[0].imgList[0].sprite;
            root.allItemChildren[0].textList[2].text = string.Concat(Data.Constant.lottery_cost[1], string.Empty);

            UpdateCoinCount();
        }

        /// <summary>
        /// Stores the free-draw data and repaints at once, then hooks RefreshFreeTime to the
        /// "PrefabFreeTime" timer so the countdown keeps updating; OnViewClose removes that timer.
        /// </summary>
        private void GetLotteryInfo(KeyValuesUpdate kvu)
        {
            if (kvu == null)
            {
                return;
            }
            pbLotteryInfo info = kvu.Values as pbLotteryInfo;
            extraFreeTime = info.free_times.GetValueOrDefault();
            nextFreeTime = info.next_time.GetValueOrDefault();
            RefreshFreeTime(null);
            TimeManager.Instance.GetTimer("PrefabFreeTime").RegistCallBack(1, 0, RefreshFreeTime);
        }

        /// <summary>
        /// After the server time passes nextFreeTime, the CanGet button replaces CanBuy. Otherwise
        /// the remaining seconds are shown as zero-padded hh:mm:ss: 3725 s gives 1 h,
        /// (3725-3600)/60 = 2 min and 3725-3600-120 = 5 s, so "01:02:05". Hours do not wrap, so
        /// 90000 s reads "25:00:00".
        /// </summary>
        private void RefreshFreeTime(object o)
        {
            if (TimeManager.Instance.ServerTimeStamp > nextFreeTime)
            {
                root.allItemChildren[0].textList[1].gameObject.SetActive(false);
                root.GetGO("CanGet").SetActive(true);
                root.GetGO("CanBuy").SetActive(false);
            }
            else
            {
                sb.Remove(0, sb.Length);
                root.allItemChildren[0].textList[1].gameObject.SetActive(true);
                tempTime = nextFreeTime - TimeManager.Instance.ServerTimeStamp;
                hour = tempTime / 3600;
                sb.AppendFormat("{0:D2}", hour);
                sb.Append(":");
                minute = (tempTime - 3600 * hour) / 60;
                sb.AppendFormat("{0:D2}", minute);
                sb.Append(":");
                second = tempTime - 3600 * hour - 60 * minute;
                sb.AppendFormat("{0:D2}", second);
                root.allItemChildren[0].textList[1].Format("prefab_3", sb.ToString());
                root.GetGO("CanGet").SetActive(false);
                root.GetGO("CanBuy").SetActive(true);
            }
        }

        private void SetRoundLeft()
        {
            // Draws left until the special count. For example, lottery_special_count 10 with 7
            // lottery_times shows 3; a count of zero or below hides the label.
            int count = Data.Constant.lottery_special_count - _present.GetModel().GetFightSetting().lottery_times.GetValueOrDefault();
            if (count > 0)
            {
                root.allItemChildren[0].textList[3].gameObject.SetActive(true);
                root.allItemChildren[0].textList[3].text = string.Concat(count, string.Empty);
            }
            else
            {
                root.allItemChildren[0].textList[3].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the player's balance of the cost item lottery_cost[0].
        /// </summary>
        private void UpdateCoinCount()
        {
            root.allItemChildren[0].textList[0].text = string.Concat(user_present.GetCoinCount(Data.Constant.lottery_cost[0]), string.Empty);

            root.GetGO("CantBuy").SetActive(true);
        }



        /// <summary>
        /// Builds the reels, removes leftover match frames and turns on the model camera.
        /// CreateAllLaba makes new centerObjList and centerObjState lists, so earlier reel
        /// references are dropped.
        /// </summary>
        public void InitAllData()
        {
            CreateAllLaba();
            ClearSameItemEffect();
            InitModelRenderTex();
        }

        private void InitModelRenderTex()
        {
            main_present.mainScene.ModelCamera.gameObject.SetActive(true);
            main_present.mainScene.PrefabParent.parent.gameObject.SetActive(true);
        }

        /// <summary>
        /// 生成所有老虎机，初始化中心点的位置
        /// </summary>
        private void CreateAllLaba()
        {
            // Each face gets an equal share of the circle. The share is computed in integers
            // before it becomes a float, so 8 goods give 45°.
            float _angle = (360) / Data.Lottery_goodss.Count;
            // Distance from the reel axis to a face such that faces of width objWidth meet edge to
            // edge. With 45°: 0.73 / tan(22.5°) ≈ 0.73 / 0.414 ≈ 1.76.
            float _r = (objWidth * 0.5f) / Mathf.Tan(_angle * 0.5f * Mathf.Deg2Rad);
            centerObjList = new List<Animator>();
            centerObjState = new List<int>();
            GameObject go = null;
            SpriteRenderer mr = null;
            Sprite sprite = null;
            Transform centerPoint = null;
            Transform objParent = null;
            // The first entry's icon is parented first on every reel, so it becomes CenterPoint's
            // child 0, the face that ChangePrefabItem treats as the one showing.
            config_lottery_goods lotteryGoods = Data.Lottery_goodss.First().Value;
            // One reel per default prop slot. Slot i is the child named i under prefabCube,
            // holding laba/CenterPoint and same_effect.
            for (int i = 0; i < Data.Constant.prop_default_count; i++)
            {
                int _id = lotteryGoods.id;
                string iconRes = lotteryGoods.icon;
                objParent = main_present.mainScene.prefabCube.transform.Find(i + "/laba");
                //物体
                go = new GameObject();
                mr = go.AddComponent<SpriteRenderer>();
                sprite = ResourceManager.Instance.LoadSprite("ui/prefab", iconRes);
                mr.sprite = sprite;
                go.name = lotteryGoods.id + string.Empty;
                go.transform.SetParent(objParent);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                go.layer = 14;

                // Point _r below the icon, measured in the icon's own space, so its 0.5 scale
                // applies. It becomes the reel axis, where CenterPoint is placed.
                Vector3 v = go.transform.TransformPoint(new Vector3(0, -_r, 0));

                centerPoint = objParent.Find("CenterPoint");
                centerPoint.localRotation = Quaternion.identity;
                centerPoint.localScale = Vector3.one;
                centerPoint.position = v;

                // The Animator on laba is stored at index i, which later maps show_reward[i] to
                // this reel.
                centerObjList.Add(objParent.GetComponent<Animator>());
                centerObjState.Add(0);
                go.transform.SetParent(centerPoint.transform);
                go.transform.Rotate(new Vector3(90, 0, 0));
                GameObject propGo = null;
                //生成其他的
                int total = Data.Lottery_goodss.Count;
                int current = 1;
                // Every other good is copied onto the first face and swung around the axis by one
                // more step. With 45°, the copies land at 45°, 90°, 135° and so on. The first good
                // is skipped by id, so current runs from 1 to Count-1.
                foreach (KeyValuePair<int, config_lottery_goods> kv in Data.Lottery_goodss)
                {
                    if (kv.Key != _id)
                    {
                        iconRes = kv.Value.icon;
                        propGo = new GameObject();
                        mr = propGo.AddComponent<SpriteRenderer>();
                        sprite = ResourceManager.Instance.LoadSprite("ui/prefab", iconRes);
                        mr.sprite = sprite;
                        // Face names hold the good id; ChangePrefabItem finds faces by these names
                        // and parses ids from them.
                        propGo.name = kv.Key + string.Empty;
                        GameUtil.changeGOLayer(propGo, 20);
                        propGo.transform.SetParent(centerPoint.transform);
                        propGo.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                        propGo.transform.position = go.transform.position;
                        propGo.transform.rotation = go.transform.rotation;
                        propGo.transform.RotateAround(v, centerPoint.transform.rotation * Vector3.right, _angle * current);
                        current++;
                    }
                }
            }
            CheckHaveExtraItem();
        }

        /// <summary>
        /// Empties each reel's CenterPoint and its same_effect frames, then clears both lists. The
        /// inner loops end only because DestroyImmediate detaches the first child before childCount
        /// is read again.
        /// </summary>
        private void DestroyAllLaba()
        {
            Transform objParent = null;
            for (int i = 0; i < centerObjList.Count; i++)
            {
                objParent = centerObjList[i].transform.Find("CenterPoint");
                while (objParent.childCount > 0)
                {
                    ResourceManager.Instance.DestroyImmediate(objParent.GetChild(0).gameObject);
                }
                objParent = main_present.mainScene.prefabCube.Find(i + "/same_effect");
                while (objParent.childCount > 0)
                {
                    ResourceManager.Instance.DestroyImmediate(objParent.GetChild(0).gameObject);
                }
            }
            centerObjList.Clear();
            centerObjState.Clear();
        }

        /// <summary>
        /// True when the player holds at least lottery_cost[1] of item lottery_cost[0].
        /// </summary>
        private bool CheckCanGetOne(bool _selfChange = true)
        {
            if (user_present.CheckEnoughCoin(Data.Constant.lottery_cost[0], (ulong)Data.Constant.lottery_cost[1]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Goods beyond prop_default_count are shown as 3D prop models in the slots after the
        /// default ones. For example, default 5 with 7 goods fills slots "5" and "6" from
        /// goods_list[5] and goods_list[6]. Otherwise every slot from the default index up is
        /// emptied, stopping at the first index that has no child under prefabCube.
        /// </summary>
        private void CheckHaveExtraItem(bool _showExtraAni = false)
        {
            int number = _present.GetModel().GetFightSetting().goods_list.Count - Data.Constant.prop_default_count;
            if (number > 0)//超过默认数量需显示额外的老虎机
            {
                int mark = Data.Constant.prop_default_count;
                GameObject go = null;
                for (int j = 0; j < number; j++)
                {
                    Transform cRoot = main_present.mainScene.prefabCube.Find((mark + j) + string.Empty);
                    // Empties the slot first so only the new model remains; the loop relies on
                    // DestroyGameObject detaching the child at once.
                    while (cRoot.childCount > 0)
                    {
                        ResourceManager.Instance.DestroyGameObject(cRoot.GetChild(0).gameObject);
                    }
                    int goods = _present.GetModel().GetFightSetting().goods_list[mark + j].goods_id.Value;
                    string name = Data.Props[goods].res;
                    go = ResourceManager.Instance.LoadGameObject("item/" + name, name);
                    MeshRenderer meshRenderer = go.GetComponentInChildren<MeshRenderer>();
                    // The loaded model's renderer gets the single shared item material in place of
                    // its own materials.
                    var material = ResourceManager.Instance.LoadMaterial("materials_main/item_main_mat", go);
                    meshRenderer.materials = new Material[] { material };
                    go.name = goods + string.Empty;
                    go.transform.SetParent(cRoot);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;
                    go.layer = 14;
                }
            }
            else
            {
                //清除残余的老虎机
                for (int i = Data.Constant.prop_default_count; main_present.mainScene.prefabCube.Find(i + string.Empty) != null; i++)
                {
                    Transform cRoot = main_present.mainScene.prefabCube.Find(i + string.Empty);
                    while (cRoot.childCount > 0)
                    {
                        ResourceManager.Instance.DestroyGameObject(cRoot.GetChild(0).gameObject);
                    }
                }
            }
        }

        private void ShowGetReward()
        {
            PresenterMgr.Instance.GetPresenter<NoticePresent>("notice").ShowGetRewardView(reward);
        }

        /// <summary>
        /// Removes the frame effects from every default slot.
        /// </summary>
        private void ClearSameItemEffect()
        {
            var t = main_present.mainScene.prefabCube;
            for (int i = 0; i < Data.Constant.prop_default_count; i++)
            {
                while (t.Find(i + "/same_effect").childCount > 0)
                {
                    ResourceManager.Instance.DestroyGameObject(t.Find(i + "/same_effect").GetChild(0).gameObject);
                }
            }
        }

        /// <summary>
        /// For each distinct result, collects the reels showing it; if there are at least
        /// sameMinCount of them, each gets a fresh frame effect. Example [2,5,2,7,2]: value 2 at
        /// indices 0, 2 and 4 gets frames. Value 5 is found only once. Index 2 is skipped because 2
        /// was already counted. At index 3 only 2 entries remain, so the loop stops.
        /// </summary>
        private void CheckHaveSameItem()
        {
            List<int> kindsList = new List<int>();
            List<int> sameIndex = new List<int>();
            var t = main_present.mainScene.prefabCube;
            GameObject effect = null;
            bool haveSame = false;
            Transform target = null;
            int aimIndex;
            for (int i = 0; i < show_reward.Count; i++)
            {
                if (kindsList.Contains(show_reward[i]))
                {
                    continue;
                }
                //如果剩余的小于minsameCount则直接跳出
                if (show_reward.Count - i < sameMinCount)
                {
                    break;
                }
                haveSame = false;
                kindsList.Add(show_reward[i]);
                sameIndex.Clear();
                sameIndex.Add(i);
                for (int j = i + 1; j < show_reward.Count; j++)
                {
                    if (show_reward[i] == show_reward[j])
                    {
                        sameIndex.Add(j);
                    }
                }
                if (sameIndex.Count >= sameMinCount)
                {
                    for (int k = 0; k < sameIndex.Count; k++)
                    {
                        aimIndex = sameIndex[k];
                        target = t.Find(aimIndex + "/same_effect");
                        if (target != null)
                        {
                            while (target.childCount > 0)
                            {
                                ResourceManager.Instance.DestroyGameObject(target.GetChild(0).gameObject);
                            }
                        }
                        if (target != null)
                        {
                            effect = ResourceManager.Instance.LoadGameObject("effect/vfx_darw_frame", "vfx_darw_frame");
                            effect.transform.SetParent(target);
                            effect.transform.localPosition = Vector3.zero;
                            effect.transform.localRotation = Quaternion.identity;
                            effect.transform.localScale = Vector3.one;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by tip and tip_close: toggles Tips and shows the close button only while Tips is
        /// visible.
        /// </summary>
        private void ClickOpenTip(GameObject go)
        {
            root.GetGO("Tips").SetActive(!root.GetGO("Tips").activeSelf);
            root.GetGO("tip_close").SetActive(root.GetGO("Tips").activeSelf);
        }

        /// <summary>
        /// Stops any pending reel timers, resets the main view's dice and tower displays and
        /// destroys the reels. It then hands back the temporary texture and detaches it before
        /// closing and reopening main.
        /// </summary>
        private void ClickBackBtn(GameObject go)
        {
            for (int i = 0; i < centerObjList.Count; i++)
            {
                TimeManager.Instance.RemoveTimer("center_" + i);
            }

            main_present.UpdateShowDice(0);
            main_present.UpdateShowTower(0);

            DestroyAllLaba();
            main_present.ShowHideSceneViewObject(false);
            main_present.mainScene.prefabCube.gameObject.SetActive(false);
            main_present.mainScene.laba_cam.gameObject.SetActive(false);
            RenderTexture.ReleaseTemporary(main_present.mainScene.laba_RendTex);
            main_present.mainScene.laba_cam.targetTexture = null;
            cube_image.texture = null;
            Close();
            PresenterMgr.Instance.OpenView("main");
        }

        /// <summary>
        /// Ignored while the reels spin. Blocks the pop menu's automatic gold refresh until
        /// UpdateFinishCallBack runs, then asks the server for a draw; the reply is the "Lottery"
        /// message.
        /// </summary>
        private void ClickGetBtn(GameObject go)
        {
            if (!_laba)
            {
                popMP.BlockAutoGoldUpdate = true;
                _present.GetModel().C2S_LotteryBuy();
            }
        }

        /// <summary>
        /// Ignored while the reels spin; otherwise shows the prefab_4 tip and sends no request.
        /// </summary>
        private void ClickBuyBtn(GameObject go)
        {
            if (!_laba)
            {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("prefab_4");
            }
        }

        private void ClickDeleteBtn(GameObject go)
        {
            if (!_laba)
            {
                _present.GetModel().C2S_PrefabReset();
            }
        }

        /// <summary>
        /// Restarts the vfx_slot effect by switching it off and on. Then it turns each reel to the
        /// good stored at its index in goods_list, clears the match frames and refreshes the counts
        /// and extra slots.
        /// </summary>
        private void ClickDeleteBtnCallBack(KeyValuesUpdate kvu)
        {
            var slot_fg = main_present.mainScene.prefabCube.Find("vfx_slot").gameObject;
            slot_fg.SetActive(false);
            slot_fg.SetActive(true);
            Transform t = main_present.mainScene.prefabCube;
            for (int i = 0; i < centerObjList.Count; i++)
            {
                ChangePrefabItem(_present.GetModel().GetFightSetting().goods_list[i].goods_id.Value, centerObjList[i]);
                while (t.Find(i + "/same_effect").childCount > 0)
                {
                    ResourceManager.Instance.DestroyGameObject(t.Find(i + "/same_effect").GetChild(0).gameObject);
                }
            }
            SetRoundLeft();
            CheckHaveExtraItem();
        }

        /// <summary>
        /// Starts a spin from the draw result. A null or empty show_reward returns before _laba is
        /// set, so no reel starts.
        /// </summary>
        private void ClickBuyBtnCallBack(KeyValuesUpdate kvu)
        {
            if (kvu.Values == null)
            {
                return;
            }
            pbLottery pbLottery = kvu.Values as pbLottery;
            show_reward = pbLottery.show_reward;
            reward = pbLottery.reward;
            if (show_reward == null || show_reward.Count == 0)
            {
                return;
            }
            UpdateCoinCount();
            root.GetGO("BuyBtn").SetActive(false);

            // Removes one child from each extra slot, walking up from prop_default_count until no
            // slot with that index exists; UpdateFinishCallBack refills them after the spin.
            int mark = Data.Constant.prop_default_count;
            Transform cRoot = null;
            while (true)
            {

                cRoot = main_present.mainScene.prefabCube.Find(mark + string.Empty);
                if (cRoot == null)
                {
                    break;
                }
                if (cRoot.childCount > 0)
                {
                    ResourceManager.Instance.DestroyGameObject(cRoot.GetChild(0).gameObject);
                }
                mark++;
            }

            _laba = true;

            TimerItem item = null;
            for (int i = 0; i < centerObjList.Count; i++)
            {
                cRoot = main_present.mainScene.prefabCube.Find(i + "/same_effect");
                while (cRoot.childCount > 0)
                {
                    ResourceManager.Instance.DestroyGameObject(cRoot.GetChild(0).gameObject);
                }
                // Reel i waits in state 1 until its "center_i" timer calls CenterRun. The timer is
                // registered with (i+1)*0.2 (0.2, 0.4, 0.6 …), so the reels start one after
                // another.
                centerObjState[i] = 1;
                item = TimeManager.Instance.GetTimer("center_" + i);
                item.RegistCallBack((i + 1) * 0.2f, 1, CenterRun, centerObjList[i]);
            }

            SetRoundLeft();
            labaji.Play("start", 0, 0);
            SoundMgr.Instance.PlaySoundEffect(30013);
        }

        /// <summary>
        /// The reel is found by IndexOf, so the Animator passed through the timer must be the one
        /// stored in centerObjList.
        /// </summary>
        private void CenterRun(object o)
        {
            Animator target = o as Animator;
            int index = centerObjList.IndexOf(target);
            centerObjState[index] = 2;
            target.Play("start", 0, 0);
        }

        /// <summary>
        /// Turns the reel to its result before the "end" clip plays. A reel whose index is past the
        /// end of show_reward keeps its current face.
        /// </summary>
        private void CenterStop(object o)
        {
            Animator target = o as Animator;
            int index = centerObjList.IndexOf(target);
            if (show_reward.Count > index)
            {
                int id = show_reward[index];
                ChangePrefabItem(id, centerObjList[index]);
            }
            target.Play("end", 0, 0);
            centerObjState[index] = 4;
        }

        /// <summary>
        /// Makes the face named id the first child by swapping local poses with the current child
        /// 0. For example, if child 0 is "3" and id is 5, "5" takes "3"'s position and rotation,
        /// "3" takes "5"'s old ones, and "5" becomes child 0. If child 0 already has this id,
        /// nothing changes.
        /// </summary>
        private void ChangePrefabItem(int id, Animator target)
        {
            Transform centerPoint = target.transform.Find("CenterPoint");
            Transform initPoint = centerPoint.GetChild(0);
            int initId = int.Parse(initPoint.name);
            if (initId != id)
            {
                Transform aimPoint = centerPoint.Find(id + string.Empty);
                var localPos = initPoint.localPosition;
                var localRot = initPoint.localRotation;
                initPoint.localPosition = aimPoint.localPosition;
                initPoint.localRotation = aimPoint.localRotation;
                aimPoint.localPosition = localPos;
                aimPoint.localRotation = localRot;
                aimPoint.SetAsFirstSibling();
            }
        }

        /// <summary>
        /// The M key calls ClickBuyBtn directly. During a spin each reel moves 2→3→4 when "start"
        /// has played through, and 4→0 when "end" has.
        /// </summary>
        public override void UpdateView(float deltatime)
        {
            if (Input.GetKeyDown(KeyCode.M))
            {
                ClickBuyBtn(null);
            }
            if (_laba)
            {
                for (int i = 0; i < centerObjList.Count; i++)
                {
                    if (centerObjState[i] == 2)
                    {
                        if (centerObjList[i].GetCurrentAnimatorStateInfo(0).IsName("start"))
                        {
                            // A normalizedTime above 1 means the clip has played through once.
                            if (centerObjList[i].GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
                            {
                                centerObjState[i] = 3;
                                CenterStop(centerObjList[i]);
                            }
                        }
                    }
                    if (centerObjState[i] == 4)
                    {
                        if (centerObjList[i].GetCurrentAnimatorStateInfo(0).IsName("end"))
                        {
                            if (centerObjList[i].GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
                            {
                                centerObjState[i] = 0;
                            }
                        }
                    }
                }
                // Any reel not back at 0, including one still waiting in state 1, returns from
                // UpdateView; the finish is checked again on the next frame.
                for (int i = 0; i < centerObjState.Count; i++)
                {
                    if (centerObjState[i] != 0)
                    {
                        return;
                    }
                }
                //更新奖励道具
                ShowRewardAndEff();
                // The reward popup, frames and extra models follow through the "PrefabFinish"
                // timer, which OnViewClose removes.
                TimeManager.Instance.GetTimer("PrefabFinish").RegistCallBack(1, 1, UpdateFinishCallBack);
                _laba = false;
            }
        }

        /// <summary>
        /// Ends the draw: shows the reward popup, releases the gold-update block, marks matching
        /// reels, rebuilds the extra slots emptied at spin start and brings back BuyBtn.
        /// </summary>
        private void UpdateFinishCallBack(object o)
        {
            ShowGetReward();
            popMP.BlockAutoGoldUpdate = false;
            CheckHaveSameItem();
            CheckHaveExtraItem(true);
            root.GetGO("BuyBtn").SetActive(true);
        }

        /// <summary>
        /// The first reward entry's value serves both as the Data.Lottery key for the effect and as
        /// the displayed number. The effect is parented to GoldEff, a sibling of prefabCube.
        /// </summary>
        private void ShowRewardAndEff()
        {
            Transform t = main_present.mainScene.prefabCube.parent.Find("GoldEff");
            string effectRes = Data.Lottery[reward.list[0].value.Value].effect;
            GameObject effect = ResourceManager.Instance.LoadGameObject("effect/" + effectRes, effectRes);
            effect.transform.SetParent(t);
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.identity;
            root.GetGO("Reward/Num").GetComponent<Text>().text = reward.list[0].value.Value + string.Empty;
            root.GetGO("Reward").SetActive(true);
        }
    }
}
