/*
 * Runs the tower selection screen. Every tower whose table entry has is_use == 1 becomes a list
 * item named after its id, and ids in the fight setting's tower_list count as owned. The selected
 * tower is shown as a 3D model that a camera renders into a temporary RenderTexture, and the
 * player can drag on it to rotate it. InitOnce builds the items and hooks the events once. Each
 * open runs Init, which sorts the items and refreshes their lock state, and UpdateView then
 * auto-selects the tower in use. ClickUseBtn writes the new tower and sends C2S_PrefabChange, and
 * the later "TowerChange" message drives UseSuccess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using protobuf;
using DG.Tweening;
using Object = UnityEngine.Object;

namespace ELMEREX
{
    public class TowerView : BaseView
    {
        TowerPresent _present;
        MainPresent main_present;
        PopMenuPresent popMP;
        UserPresent user_present;
        PrefabPresent prefabP;

        private GameObject selectObj;
        private int selectId;
        private int selectIndex;
        private int usingIndex;
        public Transform showTower;
        private Transform baseModel;

        private GameObject useBtn;

        /// <summary>
        /// Frame behind the selected item, resized by UpdateTowerState to 238 when the use button
        /// is visible and to 178 otherwise.
        /// </summary>
        private RectTransform selectBg;
        /// <summary>
        /// Root of the selection frame, moved onto whichever list item was clicked.
        /// </summary>
        private RectTransform selectBgObj;
        /// <summary>
        /// Marker placed on the "HasUsePos" child of the tower currently in use.
        /// </summary>
        private RectTransform hasUse;
        private RectTransform towerListContent;
        /// <summary>
        /// Content y position from the previous scroll callback, so each callback can shift the
        /// markers by only the change since then.
        /// </summary>
        private float lastPos = 0;
        private float interval;

        /// <summary>
        /// Auto-selection state: Init resets it to 0, the first UpdateView raises it to 1, and the
        /// next UpdateView selects the tower in use and sets it to 2 so this happens once per open.
        /// </summary>
        private byte _open = 0;
        /// <summary>
        /// Frames after a press during which input only re-baselines the touch positions before
        /// rotation starts.
        /// </summary>
        private int _startInputFrame = 1;
        /// <summary>
        /// Ids of all usable towers in display order, with the same ids as the list item names.
        /// </summary>
        private List<int> allSortTower;
        int _curInputFrame = 0;

        public TowerView()
        {

        }

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool res = base.Init(name, pre, root);
            _present = pre as TowerPresent;
            // Runs after base.Init, because InitOnce reads root to cache objects and register
            // events.
            InitOnce();
            return res;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;

            // Only towers with is_use == 1 get list items, so other ids are never shown or
            // selectable.
            allSortTower = new List<int>();
            foreach (var tower in Data.Towers)
            {
                if (tower.Value.is_use == 1)
                {
                    allSortTower.Add(tower.Key);
                }
            }

            // Item 1 of the root is the selection frame: objList[1] is the use button and
            // objList[2] is the resizable background.
            useBtn = root.allItemChildren[1].objList[1];
            selectBgObj = root.allItemChildren[1].transform as RectTransform;
            selectBg = root.allItemChildren[1].objList[2].transform as RectTransform;
            hasUse = root.GetGO("HasUse").transform as RectTransform;
            towerListContent = root.GetGO("TowerListContent").transform as RectTransform;

            RigisterButtonObjectEvent(root.GetGO("BackBtn"), ClickBackBtn);
            RigisterButtonObjectEvent(useBtn, ClickUseBtn);

            RigisterPressEvent(root.GetGO("Model"), PressDownModel);
            RigisterPressUpEvent(root.GetGO("Model"), PressUpModel);

            // Scrolling moves the list but not the overlay markers, so the scroll callback shifts
            // them back into line.
            root.GetGO("TowerListBg").GetComponent<ScrollRect>().onValueChanged.AddListener(TowerSR_ValueChangeCallBack);

            RigisterButtonObjectEvent(root.GetGO("GetTypeBtn"), ClickGetTypeBtn);

            // The frame's icon also routes to ClickTowerBtn, which does nothing for any object
            // whose name is not an integer.
            RigisterButtonObjectEvent(root.allItemChildren[1].imgList[0].gameObject, ClickTowerBtn);

            InitAllTower();
        }

        void OnViewOpen(BaseView v)
        {
            Init();
            // Subscribed only while the view is open, so server confirmations are not handled
            // while it is closed.
            MessageCenter.AddMsgListener("TowerChange", UseSuccess);
            main_present.ShowHideSceneObject(false);
            main_present.ShowHideSceneViewObject(true);
        }

        void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("TowerChange", UseSuccess);
        }

        void Init()
        {
            PresenterMgr.Instance.OpenView("popmenu");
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
            if (prefabP == null)
            {
                prefabP = PresenterMgr.Instance.GetPresenter("prefab") as PrefabPresent;
            }
            // The render texture is rebuilt whenever the model camera has no target, which is the
            // case after ClickBackBtn cleared it.
            if (main_present.mainScene.ModelCamera.targetTexture == null)
            {
                InitModelRenderTex();
            }
            if (baseModel == null)
            {
                baseModel = main_present.mainScene.TowerParent.parent.Find("tower_base");
            }
            // Re-arms the one-time auto-selection of the tower in use that UpdateView performs.
            _open = 0;
            // Takes the current scroll position as the baseline before any scroll callback
            // computes a delta.
            lastPos = towerListContent.anchoredPosition.y;
            UpdateTowerSort();
            UpdateAllTowerState();
        }

        /// <summary>
        /// 塔列表方块排序
        /// </summary>
        void UpdateTowerSort()
        {
            var fs = prefabP.GetModel().GetFightSetting();
            // Owned towers come before unowned ones, and each group is ordered by ascending sort.
            // For example, owned towers with sort 3 and 1 and an unowned one with sort 0 end up in
            // the order 1, 3, 0.
            allSortTower.Sort((x, y) =>
            {
                if (fs.tower_list.Contains(x) && !fs.tower_list.Contains(y))
                {
                    return -1;
                }
                else if (!fs.tower_list.Contains(x) && fs.tower_list.Contains(y))
                {
                    return 1;
                }
                else if (Data.Towers[x].sort > Data.Towers[y].sort)
                {
                    return 1;
                }
                else if (Data.Towers[x].sort < Data.Towers[y].sort)
                {
                    return -1;
                }
                return 0;
            });
            for (int i = 0; i < allSortTower.Count; i++)
            {
                // Reorders the list items to match, finding each item by its id string.
                towerListContent.Find(allSortTower[i] + string.Empty).SetSiblingIndex(i);
            }
        }

        /// <summary>
        /// Returns the position of id (or of selectId when id is -1) in allSortTower, and 0 when it
        /// is absent, so the result matches that of the first tower.
        /// </summary>
        int SetSelectIdIndex(int id = -1)
        {
            if (id == -1)
            {
                id = selectId;
            }
            int index = 0;
            for (int i = 0; i < allSortTower.Count; i++)
            {
                if (allSortTower[i] == id)
                {
                    return i;
                }
            }
            return index;
        }

        /// <summary>
        /// 初始化塔渲染界面
        /// </summary>
        private void InitModelRenderTex()
        {
            main_present.mainScene.ModelCamera.gameObject.SetActive(true);
            main_present.mainScene.TowerParent.parent.gameObject.SetActive(true);
            // The 800x800 texture with a 24-bit depth buffer is freed by ReleaseTemporary in
            // ClickBackBtn.
            main_present.mainScene.ModelRendTex = RenderTexture.GetTemporary(800, 800, 24);
            main_present.mainScene.ModelCamera.targetTexture = main_present.mainScene.ModelRendTex;
            root.GetGO("Model").GetComponent<RawImage>().texture = main_present.mainScene.ModelRendTex;
        }

        /// <summary>
        /// 更新塔渲染
        /// </summary>
        void UpdateModelRender()
        {
            // Clears the previous preview. The loop ends only once DestroyGameObject removes child
            // 0 from TowerParent.
            while (main_present.mainScene.TowerParent.childCount > 0)
            {
                ResourceManager.Instance.DestroyGameObject(main_present.mainScene.TowerParent.GetChild(0).gameObject);
            }
            GameObject tower = ResourceManager.Instance.LoadGameObject(Data.Towers[selectId].tower);
            SkinnedMeshRenderer smr = tower.GetComponentInChildren<SkinnedMeshRenderer>();
            if (smr != null)
            {
                // A second main material, if listed, takes priority. Otherwise the name is built
                // from the id, so tower 5 loads "materials_main/tower_5_show_mat".
                if (Data.Towers[selectId].main_materials.Length > 1)
                {
                    tower.GetComponentInChildren<SkinnedMeshRenderer>().material = ResourceManager.Instance.LoadMaterial("materials_main/" + Data.Towers[selectId].main_materials[1], tower);
                }
                else
                {
                    smr.material = ResourceManager.Instance.LoadMaterial("materials_main/tower_" + selectId + "_show_mat", tower);
                }
            }
            // Resets the local transform after parenting so the model sits exactly at the preview
            // anchor.
            tower.transform.SetParent(main_present.mainScene.TowerParent);
            tower.transform.localScale = Vector3.one;
            tower.transform.localPosition = Vector3.zero;
            tower.transform.localRotation = Quaternion.identity;
            GameUtil.changeGOLayer(tower, 8);
            ChildrenObj co = tower.GetComponent<ChildrenObj>();
            // Hides every non-null extra object listed on the model's ChildrenObj.
            if (co != null && co.objs.Length > 0)
            {
                for (int i = 0; i < co.objs.Length; i++)
                {
                    if (co.objs[i] != null)
                    {
                        co.objs[i].SetActive(false);
                    }
                }
            }
            // Kept so that ClickTowerBtn, UseSuccess and the drag rotation in UpdateView can reach
            // the current model.
            showTower = tower.transform;
            showTower.GetComponentInChildren<Animator>().Play("idle_main");
        }

        void InitAllTower()
        {
            ItemChildren item = null;
            for (int i = 0; i < allSortTower.Count; i++)
            {
                // Each clone is named after its tower id, and the sorting, state refresh and click
                // handling all depend on that name.
                item = GameUtil.CloneReuseObject(towerListContent, allSortTower[i] + string.Empty).GetComponent<ItemChildren>();
                item.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/tower", Data.Towers[allSortTower[i]].icon);
                RigisterButtonObjectEvent(item.gameObject, ClickTowerBtn);
            }
        }

        void UpdateAllTowerState()
        {
            int towerId = 0;
            ItemChildren ic = null;
            int id = prefabP.GetModel().GetFightSetting().tower ?? 0;
            var fs = prefabP.GetModel().GetFightSetting();
            for (int i = 0; i < towerListContent.childCount; i++)
            {
                // Children whose name is not an integer are skipped, and objList[1] is shown only
                // on towers absent from tower_list.
                if (int.TryParse(towerListContent.GetChild(i).name, out towerId))
                {
                    ic = towerListContent.GetChild(i).GetComponent<ItemChildren>();
                    if (fs.tower_list.Contains(towerId))
                    {
                        ic.objList[1].SetActive(false);
                    }
                    else
                    {
                        ic.objList[1].SetActive(true);
                    }
                }
            }
        }

        void UpdateTowerInformation()
        {
            root.allItemChildren[0].textList[2].SetText(Data.Towers[selectId].name);
            int actId = Data.Towers[selectId].active_skill_id;
            var ca = Data.ActiveSkills[actId];
            root.allItemChildren[0].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", ca.icon);
            root.allItemChildren[0].textList[3].SetText(ca.des);
            root.allItemChildren[0].textList[4].SetText(ca.name);
            var t = root.GetGO("EngeryIcons").transform;
            GameUtil.ReuseDestroyObj(t);
            // Rebuilds one energy icon per point of the active skill's cost, so a cost of 3 gives
            // children named "1", "2" and "3".
            for (int j = 0; j < ca.cost_energy; j++)
            {
                GameUtil.CloneReuseObject(t, j + 1 + string.Empty);
            }
        }

        void UpdateTowerState(int id = -1)
        {
            int index = 0;
            if (id == -1)
            {
                id = selectId;
                index = selectIndex;
            }
            else
            {
                index = SetSelectIdIndex(id);
            }
            var fs = prefabP.GetModel().GetFightSetting();
            // The use button appears only for an owned tower that is not already in use, and the
            // frame grows from 178 to 238 to make room for it.
            if (fs.tower_list.Contains(selectId))
            {
                if (fs.tower.GetValueOrDefault() == selectId)
                {
                    useBtn.SetActive(false);
                    selectBg.sizeDelta = new Vector2(selectBg.sizeDelta.x, 178);
                }
                else
                {
                    useBtn.SetActive(true);
                    selectBg.sizeDelta = new Vector2(selectBg.sizeDelta.x, 238);
                }
            }
            else
            {
                useBtn.SetActive(false);
                selectBg.sizeDelta = new Vector2(selectBg.sizeDelta.x, 178);
            }
        }

        void ClickTowerBtn(GameObject go)
        {
            int towerId = 0;
            if (int.TryParse(go.name, out towerId))
            {
                // Clicking the tower already selected just replays its idle animation and leaves
                // the rest of the screen unchanged.
                if (selectId == towerId)
                {
                    showTower.GetComponentInChildren<Animator>().Play("idle_main");
                    return;
                }
                selectId = towerId;
                selectIndex = SetSelectIdIndex();
                selectBgObj.position = go.transform.position;
                root.allItemChildren[1].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/tower", Data.Towers[selectId].icon);
                // objList[0] on the selection frame is the lock overlay, shown for towers not in
                // tower_list.
                if (prefabP.GetModel().GetFightSetting().tower_list.Contains(towerId))
                {
                    root.allItemChildren[1].objList[0].SetActive(false);
                }
                else
                {
                    root.allItemChildren[1].objList[0].SetActive(true);
                }
                // UpdateTowerState runs after the model reload, and both read the selectId set
                // above.
                UpdateTowerInformation();
                UpdateModelRender();
                UpdateTowerState();
            }
            else
            {

            }
        }

        void ClickGetTypeBtn(GameObject go)
        {
            int level = Data.GetCoditionLv(14);
            // The screen switches only when the player's level reaches the threshold from
            // Data.GetCoditionLv. Otherwise a tip shows the required level.
            if (user_present.GetLevel() >= level)
            {
                main_present.mainScene.ModelCamera.gameObject.SetActive(false);
                Close();
                // Records this view's name so the opened view knows which view it came from.
                PresenterMgr.Instance.GetPresenter<NiuDanPresent>("niudan").lastView = _name;
                PresenterMgr.Instance.OpenView("niudan", true);
            }
            else
            {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("common_40", level);
            }
        }

        void ClickBackBtn(GameObject go)
        {
            main_present.UpdateShowRole(0);
            main_present.UpdateShowTower(0);
            main_present.UpdateShowDice(0);
            main_present.mainScene.ModelCamera.gameObject.SetActive(false);
            main_present.mainScene.TowerParent.parent.gameObject.SetActive(false);
            // Both target textures are detached before the shared render texture is released.
            // Clearing ModelCamera.targetTexture also makes the next Init create a new one.
            main_present.mainScene.CubeCamera.targetTexture = null;
            main_present.mainScene.ModelCamera.targetTexture = null;
            root.GetGO("Model").GetComponent<RawImage>().texture = null;
            RenderTexture.ReleaseTemporary(main_present.mainScene.ModelRendTex);
            root.GetGO("Model").GetComponent<RawImage>().texture = null;
            Close();
            PresenterMgr.Instance.OpenView("main", false);
        }

        void ClickUseBtn(GameObject go)
        {
            // selectId is 0 until a tower has been selected.
            if (selectId == 0)
            {
                return;
            }
            // A tower cannot be used if its id equals the hero id; an unset hero counts as 0.
            int heroId = prefabP.GetModel().GetFightSetting().hero.GetValueOrDefault();
            if (selectId == heroId)
            {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("common_5");
                return;
            }
            int towerId = prefabP.GetModel().GetFightSetting().tower ?? 0;
            // Nothing is sent when the selected tower is already in use, and no ownership check is
            // made here, because the button is visible only for owned towers.
            if (towerId != selectId)
            {
                (prefabP.GetModel().GetFightSetting()).tower = selectId;
                prefabP.GetModel().C2S_PrefabChange();
            }
        }

        /// <summary>
        /// 当前使用替换成功
        /// </summary>
        /// <param name="kvu"></param>
        private void UseSuccess(KeyValuesUpdate kvu)
        {
            // Ignores change messages unless the tower now in use is the one on display.
            if ((prefabP.GetModel().GetFightSetting()).tower.GetValueOrDefault() != selectId)
            {
                return;
            }
            PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("tower_1");

            usingIndex = SetSelectIdIndex();
            // The selected tower is now the one in use, so this hides the use button and shrinks
            // the frame.
            UpdateTowerState();

            Transform tr = towerListContent.Find(prefabP.GetModel().GetFightSetting().tower.Value + "/HasUsePos");
            if (tr != null)
            {
                hasUse.position = tr.position;
            }
            // Switching the effect off and then on restarts it even if it was still active.
            main_present.mainScene.SetUpEffect.SetActive(false);
            main_present.mainScene.SetUpEffect.SetActive(true);
            showTower.GetComponentInChildren<Animator>().Play("unlock");
            SoundMgr.Instance.PlaySoundEffect(30012);
        }

        void PressDownModel(GameObject go)
        {
            selectObj = go;
            // Sets the drag baseline at the press so the first rotation delta starts from here.
            touchFirstPos = Input.mousePosition;
            touchLastFramePos = touchFirstPos;
        }

        void PressUpModel(GameObject go)
        {
            selectObj = null;
        }

        public override void UpdateView(float deltatime)
        {
            if (_open == 1)
            {
                int id = prefabP.GetModel().GetFightSetting().tower ?? 0;
                var tr = towerListContent.Find(id + string.Empty);
                if (tr != null)
                {
                    // Auto-selects the tower in use through the normal click path, one UpdateView
                    // after _open has moved from 0 to 1.
                    ClickTowerBtn(tr.gameObject);
                }
                tr = towerListContent.Find(prefabP.GetModel().GetFightSetting().tower.Value + "/HasUsePos");
                if (tr != null)
                {
                    hasUse.position = tr.position;
                }
                _open = 2;
            }
            if (_open == 0)
            {
                _open++;
            }
            if (selectObj == null)
            {
                // While nothing is held, each frame checks for a new touch, and the input frame
                // counter is reset.
                selectObj = UpdateTouchDown(21, main_present.Cube_Camera);
                _curInputFrame = 0;
            }
            else
            {
                // For the first _startInputFrame frames of a press, only the positions are
                // re-baselined, so the first delta does not jump.
                if (_curInputFrame < _startInputFrame)
                {
                    _curInputFrame++;
                    touchLastFramePos = GetInputDevicePos();
                    touchFirstPos = GetInputDevicePos();
                    touchCurFramePos = touchLastFramePos;
                }
                else
                {
                    var interval = UpdateInput(2);
                    if (selectObj == root.GetGO("Model"))
                    {
                        // Turns the tower and its base by the same angle about their own up axes
                        // so they stay aligned.
                        showTower.RotateAround(showTower.position, showTower.rotation * Vector3.up, -interval);
                        baseModel.RotateAround(baseModel.position, baseModel.rotation * Vector3.up, -interval);
                    }
                }
                if (UpdateTouchUp())
                {
                    selectObj = null;
                }
            }
        }

        private void TowerSR_ValueChangeCallBack(Vector2 v)
        {
            // Shifts both markers by the scroll delta. If the content y goes from 100 to 160, they
            // move up 60 and stay over the same items.
            interval = towerListContent.anchoredPosition.y - lastPos;
            hasUse.anchoredPosition = new Vector2(hasUse.anchoredPosition.x, hasUse.anchoredPosition.y + interval);
            selectBgObj.anchoredPosition = new Vector2(selectBgObj.anchoredPosition.x, selectBgObj.anchoredPosition.y + interval);
            lastPos = towerListContent.anchoredPosition.y;
        }

        public override void OnOrientationChange(ScreenOrientation oritentation)
        {
            base.OnOrientationChange(oritentation);
        }
    }
}
