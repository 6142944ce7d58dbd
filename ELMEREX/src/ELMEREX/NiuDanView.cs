/*
 * Drives the capsule-draw screen. It splits the gacha table into role, tower and dice entries by
 * id range, counts which ones the player does not own or can already reach at their level, and
 * shows the matching machine model, cost and buy button state. A buy click sends a request, and
 * the reply arrives as a "BuyNiuDan" message that stores the won id, picks a random capsule
 * material and starts the machine animations. UpdateView then watches the ball animation each
 * frame: it shows a blank overlay halfway and, at the end, loads the won model and fills the info
 * panel. Sure or Use then clear the model; Use also equips the win and sends the change to the
 * server.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

namespace ELMEREX
{
    /// <summary>
    /// Keeps its own per-screen counts: unowned entries, obtainable entries per category and the
    /// next unlock level. The buy checks read these counts, so Init or RefreshView must refresh
    /// them before a click is judged.
    /// </summary>
    public class NiuDanView : BaseView
    {
        /// <summary>
        /// Presenter passed to Init, cast to NiuDanPresent. It sends the buy request, opens and
        /// closes the background view, and holds the view to return to.
        /// </summary>
        private NiuDanPresent _present;

        /// <summary>
        /// Fetched in Init on the first open and kept afterwards, so it is null until the view has
        /// opened once.
        /// </summary>
        private MainPresent main_present;
        private PrefabPresent prefab_present;
        private UserPresent user_present;

        /// <summary>
        /// Gacha ids split by range, with both ends excluded: above 300000 and below 400000 for
        /// roles, 400000 to 500000 for towers, 200000 to 300000 for dice. Init fills and sorts them
        /// only while the role list is empty, so their order is fixed from the first open.
        /// </summary>
        private List<int> allRoleNiuDan = new List<int>();
        private List<int> allTowerNiuDan = new List<int>();
        private List<int> allDiceNiuDan = new List<int>();
        /// <summary>
        /// Number of entries across the three lists that the player does not own. Init recounts it,
        /// the buy callback lowers it by one per won draw, and both the buy check and the machine
        /// model choice read it.
        /// </summary>
        private int notHasNiuDanCount = 0;
        /// <summary>
        /// Id of the last won entry. The buy callback sets it; the reveal in UpdateView, the info
        /// panel and the Use button read it.
        /// </summary>
        private int buyId = 0;

        /// <summary>
        /// Animator of whichever top machine model UpdateNiuDanJi currently shows; null when
        /// nothing is left to win.
        /// </summary>
        private Animator niudanjiTop;
        /// <summary>
        /// Animator whose "start" state UpdateView polls to time the reveal; Init assigns it once,
        /// together with ball.
        /// </summary>
        private Animator niudanjiBall;
        /// <summary>
        /// Capsule mesh. Its material is swapped on each draw, and its layer moves between 13 and
        /// 23 during the animation.
        /// </summary>
        private SkinnedMeshRenderer ball;
        /// <summary>
        /// Model loaded at the end of a reveal; Sure or Use destroys and clears it.
        /// </summary>
        private GameObject showModel = null;

        /// <summary>
        /// Entries per category that the player does not own and whose level they have already
        /// reached; set by UpdateNiuDanCanGetNumLabel.
        /// </summary>
        private int canGetRoleNiuDanCount = 0;
        private int canGetTowerNiuDanCount = 0;
        private int canGetDiceNiuDanCount = 0;
        /// <summary>
        /// Lowest gacha level above the player's level. UpdateBuyBtnState finds it only when
        /// nothing is obtainable. Init resets it to 0, and 0 means none was found; ClickBuyBtn
        /// shows the value in a tip.
        /// </summary>
        private int unlockLv = 0;

        public NiuDanView()
        {
        }

        /// <summary>
        /// Runs the base setup first so root is ready before InitOnce looks up buttons through it.
        /// </summary>
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool ret = base.Init(name, pre, root);
            _present = pre as NiuDanPresent;

            InitOnce();
            return ret;
        }

        /// <summary>
        /// 一次性初始化
        /// </summary>
        private void InitOnce()
        {
            // The open and close handlers add and remove the purchase reply listener, so the
            // listener is active only while the view is shown.
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;

            //返回按钮
            RigisterButtonObjectEvent(root.GetGO("BackBtn"), ClickBackBtn);
            RigisterButtonObjectEvent(root.GetGO("BuyBtn"), ClickBuyBtn);
            RigisterButtonObjectEvent(root.GetGO("SureBtn"), ClickSureBtn);
            RigisterButtonObjectEvent(root.GetGO("UseBtn"), ClickUseBtn);
            RigisterButtonObjectEvent(root.GetGO("BookBtn"), ClickBookBtn);
            RigisterButtonObjectEvent(root.GetGO("CloseBookBtn"), ClickCloseBookBtn);

            // Sets the textures of the main scene renderers at index 0 and 1, so MRs must hold at
            // least two renderers.
            MainScene.Instance.MRs[0].material.mainTexture = ResourceManager.Instance.LoadTexture("ui/niudan", "tex1_niudan1_nd_egg_bigbg02");
            MainScene.Instance.MRs[1].material.mainTexture = ResourceManager.Instance.LoadTexture("ui/niudan", "tex1_niudan1_nd_egg_bigbg01");
        }

        /// <summary>
        /// 界面打开
        /// </summary>
        private void OnViewOpen(BaseView v)
        {
            // Init runs first because it assigns main_present, which the next two calls use.
            Init();

            // Listens for the server reply to C2S_BuyNiuDan. OnViewClose removes it again, so each
            // open registers exactly one listener.
            MessageCenter.AddMsgListener("BuyNiuDan", ClickBuyBtnCallBack);
            main_present.ShowHideSceneObject(false);
            main_present.ShowHideSceneViewObject(true);

            // Opens the companion background view; OnViewClose closes it by the same name.
            _present.OpenView("niudanbg", false);
        }

        /// <summary>
        /// 界面关闭
        /// </summary>
        private void OnViewClose(BaseView v)
        {
            _present.CloseView("niudanbg");

            MessageCenter.RemoveMsgListener("BuyNiuDan", ClickBuyBtnCallBack);
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        private void Init()
        {
            // Opens the popup menu view on every open, before any state is rebuilt.
            PresenterMgr.Instance.OpenView("popmenu", false);
            // Presenters are looked up on demand and cached across opens.
            if (main_present == null)
                main_present = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
            if (prefab_present == null)
                prefab_present = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            if (user_present == null)
                user_present = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            // Owned towers and dice come from this fight setting's lists, while owned heroes come
            // from prefab_present.HasHero.
            protobuf.pbFightSetting fightSetting = prefab_present.GetModel().GetFightSetting();

            // Re-enables the buy button, which the buy callback hides until Sure or Use is
            // clicked.
            root.GetGO("BuyBtn").SetActive(true);

            // Cleared so that UpdateBuyBtnState, reached below, searches for the next unlock level
            // afresh.
            unlockLv = 0;
            if (allRoleNiuDan.Count == 0)
            {
                // Ids outside all three ranges, or equal to a boundary such as 300000, go into no
                // list.
                foreach (var item in Data.Gachas)
                {
                    if (item.Key > 300000 && item.Key < 400000)
                    {
                        allRoleNiuDan.Add(item.Key);
                    }
                    else if (item.Key > 400000 && item.Key < 500000)
                    {
                        allTowerNiuDan.Add(item.Key);
                    }
                    else if (item.Key > 200000 && item.Key < 300000)
                    {
                        allDiceNiuDan.Add(item.Key);
                    }
                }

                //角色排序
                allRoleNiuDan.Sort((x, y) =>
                {
                    // Owned roles come first and are ordered by sort ascending. Unowned roles
                    // follow, ordered by required level ascending, then by sort ascending.
                    // Example: unowned A at lv 5, sort 2 and unowned B at lv 3, sort 9 give B
                    // before A; if A were owned it would come first regardless of level. Equal
                    // keys return 0, and List.Sort is unstable, so ties may swap.
                    if (prefab_present.HasHero.Contains(x) && !prefab_present.HasHero.Contains(y))
                    {
                        return -1;
                    }
                    else if (!prefab_present.HasHero.Contains(x) && prefab_present.HasHero.Contains(y))
                    {
                        return 1;
                    }
                    else if (!prefab_present.HasHero.Contains(x) && !prefab_present.HasHero.Contains(y))
                    {
                        if (Data.Gachas[x].lv > Data.Gachas[y].lv)
                        {
                            return 1;
                        }
                        else if (Data.Gachas[x].lv < Data.Gachas[y].lv)
                        {
                            return -1;
                        }
                        else
                        {
                            if (Data.Gachas[x].sort > Data.Gachas[y].sort)
                            {
                                return 1;
                            }
                            else if (Data.Gachas[x].sort < Data.Gachas[y].sort)
                            {
                                return -1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }
                    else if (prefab_present.HasHero.Contains(x) && prefab_present.HasHero.Contains(y))
                    {
                        if (Data.Gachas[x].sort > Data.Gachas[y].sort)
                        {
                            return 1;
                        }
                        else if (Data.Gachas[x].sort < Data.Gachas[y].sort)
                        {
                            return -1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    return 0;
                });

                //投塔排序
                allTowerNiuDan.Sort((x, y) =>
                {
                    // Same ordering as the roles, with ownership taken from
                    // fightSetting.tower_list.
                    if (fightSetting.tower_list.Contains(x) && !fightSetting.tower_list.Contains(y))
                    {
                        return -1;
                    }
                    else if (!fightSetting.tower_list.Contains(x) && fightSetting.tower_list.Contains(y))
                    {
                        return 1;
                    }
                    else if (!fightSetting.tower_list.Contains(x) && !fightSetting.tower_list.Contains(y))
                    {
                        if (Data.Gachas[x].lv > Data.Gachas[y].lv)
                        {
                            return 1;
                        }
                        else if (Data.Gachas[x].lv < Data.Gachas[y].lv)
                        {
                            return -1;
                        }
                        else
                        {
                            if (Data.Gachas[x].sort > Data.Gachas[y].sort)
                            {
                                return 1;
                            }
                            else if (Data.Gachas[x].sort < Data.Gachas[y].sort)
                            {
                                return -1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }
                    else if (fightSetting.tower_list.Contains(x) && fightSetting.tower_list.Contains(y))
                    {
                        if (Data.Gachas[x].sort > Data.Gachas[y].sort)
                        {
                            return 1;
                        }
                        else if (Data.Gachas[x].sort < Data.Gachas[y].sort)
                        {
                            return -1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    return 0;
                });

                //投掷排序
                allDiceNiuDan.Sort((x, y) =>
                {
                    // Same ordering again, with ownership taken from fightSetting.dice_list.
                    if (fightSetting.dice_list.Contains(x) && !fightSetting.dice_list.Contains(y))
                    {
                        return -1;
                    }
                    else if (!fightSetting.dice_list.Contains(x) && fightSetting.dice_list.Contains(y))
                    {
                        return 1;
                    }
                    else if (!fightSetting.dice_list.Contains(x) && !fightSetting.dice_list.Contains(y))
                    {
                        if (Data.Gachas[x].lv > Data.Gachas[y].lv)
                        {
                            return 1;
                        }
                        else if (Data.Gachas[x].lv < Data.Gachas[y].lv)
                        {
                            return -1;
                        }
                        else
                        {
                            if (Data.Gachas[x].sort > Data.Gachas[y].sort)
                            {
                                return 1;
                            }
                            else if (Data.Gachas[x].sort < Data.Gachas[y].sort)
                            {
                                return -1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }
                    else if (fightSetting.dice_list.Contains(x) && fightSetting.dice_list.Contains(y))
                    {
                        if (Data.Gachas[x].sort > Data.Gachas[y].sort)
                        {
                            return 1;
                        }
                        else if (Data.Gachas[x].sort < Data.Gachas[y].sort)
                        {
                            return -1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    return 0;
                });
            }

            // Recounted on every open from current ownership, ignoring level. Example: 10 roles
            // with 4 owned, 6 towers all owned and 5 dice with 2 owned give 6 + 0 + 3 = 9.
            notHasNiuDanCount = 0;
            for (int i = 0; i < allRoleNiuDan.Count; i++)
            {
                if (!prefab_present.HasHero.Contains(allRoleNiuDan[i]))
                {
                    notHasNiuDanCount++;
                }
            }
            for (int i = 0; i < allTowerNiuDan.Count; i++)
            {
                if (!fightSetting.tower_list.Contains(allTowerNiuDan[i]))
                {
                    notHasNiuDanCount++;
                }
            }
            for (int i = 0; i < allDiceNiuDan.Count; i++)
            {
                if (!fightSetting.dice_list.Contains(allDiceNiuDan[i]))
                {
                    notHasNiuDanCount++;
                }
            }

            // Both machine parts are found once; the null check on niudanjiBall also covers ball,
            // since the two are set together.
            if (niudanjiBall == null)
            {
                niudanjiBall = root.GetGO("main02_niudanji_mod").GetComponent<Animator>();
                ball = root.GetGO("main02_niudan_mod").GetComponent<SkinnedMeshRenderer>();
            }
            // Shows the scene cube used by this screen, which ClickBackBtn hides again. The
            // capsule stays hidden until a draw.
            main_present.mainScene.niudanCube.gameObject.SetActive(true);
            ball.gameObject.SetActive(false);

            // These calls must follow the recount above, because UpdateNiuDanJi picks the machine
            // model from notHasNiuDanCount.
            InitCost();
            UpdateNiuDanCanGetNumLabel();
            UpdateNiuDanJi();

            // Compares the stored total and unlocked counts with the current ones to tell the
            // player how many entries are new. Example: stored max 20 and unlock 10, with 23
            // entries now and 12 unlocked, give 3 + 2 = 5 in the tip.
            int allNiudanCount = 0;
            int allUnlockCount = 0;
            int playerLevel = user_present.GetLevel();
            // Counts every gacha entry whose level the player has reached, whatever its range or
            // ownership.
            foreach (var item in Data.Gachas)
            {
                if (playerLevel >= item.Value.lv)
                {
                    allUnlockCount++;
                }
            }
            root.GetGO("NewUnlockTip").SetActive(false);
            // Each part only adds when a count has grown; a smaller table or fewer unlocked
            // entries adds nothing.
            if (Data.Gachas.Count > Data.ProfileSetting.NiuDanMaxCount)
            {
                allNiudanCount += Data.Gachas.Count - Data.ProfileSetting.NiuDanMaxCount;
            }
            if (allUnlockCount > Data.ProfileSetting.NiuDanUnlockCount)
            {
                allNiudanCount += allUnlockCount - Data.ProfileSetting.NiuDanUnlockCount;
            }
            if (allNiudanCount > 0)
            {
                root.allItemChildren[0].textList[9].Format("niudan_14", allNiudanCount);
                root.GetGO("NewUnlockTip").SetActive(true);
            }
            // Stores and saves the current counts, so the tip shows new entries only on the first
            // open after they appear.
            Data.ProfileSetting.NiuDanMaxCount = Data.Gachas.Count;
            Data.ProfileSetting.NiuDanUnlockCount = allUnlockCount;
            Data.SaveProfileGameSetting();
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void RefreshView()
        {
            // Refresh for outside callers. It recounts obtainable entries and updates the machine
            // model, but does not rebuild the lists or recount notHasNiuDanCount.
            root.GetGO("BuyBtn").SetActive(true);

            UpdateNiuDanCanGetNumLabel();
            UpdateNiuDanJi();
        }

        /// <summary>
        /// 点击返回按钮
        /// </summary>
        private void ClickBackBtn(GameObject go)
        {
            // Clears the main screen's shown role, tower and dice before leaving.
            main_present.UpdateShowRole(0);
            main_present.UpdateShowTower(0);
            main_present.UpdateShowDice(0);
            main_present.mainScene.niudanCube.gameObject.SetActive(false);
            Close();
            // Returns to the stored previous view only if it names a known view, otherwise to
            // main. lastView is cleared either way, so a later exit does not reuse it.
            if (!string.IsNullOrEmpty(_present.lastView) && Data.Views.ContainsKey(_present.lastView))
            {
                PresenterMgr.Instance.OpenView(_present.lastView);
            }
            else
            {
                PresenterMgr.Instance.OpenView("main");
            }
            _present.lastView = null;
        }

        /// <summary>
        /// Shows the extra info object in the second item group while pressed; UnPressInfoBtn hides
        /// it.
        /// </summary>
        private void PressInfoBtn(GameObject go)
        {
            root.allItemChildren[1].objList[0].SetActive(true);
        }
        private void UnPressInfoBtn(GameObject go)
        {
            root.allItemChildren[1].objList[0].SetActive(false);
        }

        private void ClickBookBtn(GameObject go)
        {
            // Rebuilds the lists before showing the panel. It then forces a vertical layout pass
            // on each content and on the dice content's parent, so their sizes match the new
            // children at once.
            UpdateBookView();
            root.GetGO("NiuDanBook").SetActive(true);

            root.GetGO("HeroContent").GetComponent<ContentSizeFitter>().SetLayoutVertical();
            root.GetGO("TowerContent").GetComponent<ContentSizeFitter>().SetLayoutVertical();
            root.GetGO("DiceContent").GetComponent<ContentSizeFitter>().SetLayoutVertical();
            root.GetGO("DiceContent").transform.parent.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        }
        private void ClickCloseBookBtn(GameObject go)
        {
            root.GetGO("NiuDanBook").SetActive(false);
        }

        /// <summary>
        /// Hides the reveal overlay and equips the won entry in the slot chosen by its id range. It
        /// then sends the change to the server and removes the shown model.
        /// </summary>
        private void ClickUseBtn(GameObject go)
        {
            root.GetGO("BallBlank").SetActive(false);
            root.GetGO("NiuDanInfo").SetActive(false);

            UpdateNiuDanCanGetNumLabel();
            UpdateNiuDanJi();

            // An id outside all three ranges changes no slot, but the change request is still
            // sent.
            if (buyId > 300000 && buyId < 400000)
            {
                prefab_present.GetModel().GetFightSetting().hero = buyId;
            }
            else if (buyId > 400000 && buyId < 500000)
            {
                prefab_present.GetModel().GetFightSetting().tower = buyId;
            }
            else if (buyId > 200000 && buyId < 300000)
            {
                prefab_present.GetModel().GetFightSetting().dice = buyId;
            }
            prefab_present.GetModel().C2S_PrefabChange();

            if (showModel != null)
            {
                ResourceManager.Instance.DestroyGameObject(showModel);
                showModel = null;
            }

            root.GetGO("BuyBtn").SetActive(true);
        }

        /// <summary>
        /// Closes the reveal the same way as ClickUseBtn but leaves the equipment unchanged.
        /// </summary>
        private void ClickSureBtn(GameObject go)
        {
            root.GetGO("BallBlank").SetActive(false);
            root.GetGO("NiuDanInfo").SetActive(false);

            UpdateNiuDanCanGetNumLabel();
            UpdateNiuDanJi();
            if (showModel != null)
            {
                ResourceManager.Instance.DestroyGameObject(showModel);
                showModel = null;
            }

            root.GetGO("BuyBtn").SetActive(true);
        }

        /// <summary>
        /// 点击购买按钮
        /// </summary>
        private void ClickBuyBtn(GameObject go)
        {
            // Coins are checked only when first_gacha is 0 or unset; UpdateBuyBtnState shows the
            // free button when it is 1. The click is then refused when nothing is left unowned, or
            // when nothing is obtainable yet but a higher unlock level exists. Otherwise the ball
            // moves to layer 13 and the request goes out, and the reply returns through
            // ClickBuyBtnCallBack.
            if (user_present.GetModel().userInfo.first_gacha.GetValueOrDefault() == 0
                && !user_present.CheckEnoughCoin(Data.Constant.gacha_cost[0], (ulong)Data.Constant.gacha_cost[1]))
            {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("common_10", Data.GetLanguageValue(Data.Items[Data.Constant.gacha_cost[0]].name));
            }
            else if (notHasNiuDanCount == 0)
            {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("niudan_10");
            }
            else if (canGetRoleNiuDanCount == 0 && canGetTowerNiuDanCount == 0 && canGetDiceNiuDanCount == 0 && unlockLv > 0)
            {
                // unlockLv is set only by UpdateBuyBtnState in this same nothing-obtainable case,
                // so the tip shows the level found there.
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("niudan_13", unlockLv);
            }
            else
            {
                GameUtil.changeGOLayer(ball.gameObject, 13);
                _present.GetModel().C2S_BuyNiuDan();
            }
        }
        /// <summary>
        /// Handler for "BuyNiuDan". The won id arrives in Values and is parsed from its string
        /// form; a null or non-numeric value ends the handler with nothing changed.
        /// </summary>
        private void ClickBuyBtnCallBack(KeyValuesUpdate kvu)
        {
            if (kvu.Values == null)
            {
                return;
            }
            int id = 0;
            if (!Int32.TryParse(kvu.Values.ToString(), out id))
            {
                return;
            }

            // Buy stays hidden until Sure or Use, so a second draw cannot start during the reveal.
            root.GetGO("BuyBtn").SetActive(false);

            buyId = id;

            // Tells other listeners the won id before the local count is lowered.
            MessageCenter.SendMessage("NiuDanGet", new KeyValuesUpdate("buyId", buyId));
            // Lowers the count by one without a recount; the next Init recounts from actual
            // ownership.
            notHasNiuDanCount--;

            // Picks a random capsule material from the skin list of the id's category.
            // Random.Range with int arguments excludes the upper bound, so any index it returns is
            // valid for a non-empty list. An id in no range leaves mainMaterial null.
            string mainMaterial = null;
            if (buyId > 300000 && buyId < 400000)
            {
                mainMaterial = Data.Constant.gacha_role_skin[UnityEngine.Random.Range(0, Data.Constant.gacha_role_skin.Length)];
            }
            else if (buyId > 400000 && buyId < 500000)
            {
                mainMaterial = Data.Constant.gacha_tower_skin[UnityEngine.Random.Range(0, Data.Constant.gacha_tower_skin.Length)];
            }
            else if (buyId > 200000 && buyId < 300000)
            {
                mainMaterial = Data.Constant.gacha_dice_skin[UnityEngine.Random.Range(0, Data.Constant.gacha_dice_skin.Length)];
            }
            ball.material = ResourceManager.Instance.LoadMaterial("materials_main/" + mainMaterial, ball.gameObject);
            ball.gameObject.SetActive(true);
            // Restarting both animators at time 0 puts niudanjiBall in the "start" state that
            // UpdateView watches for.
            niudanjiTop.Play("start", 0, 0);
            niudanjiBall.Play("start", 0, 0);

            //播放获得动画音效
            SoundMgr.Instance.PlaySoundEffect(30015);
            // Schedules two more sounds on a named timer, at 0.5 and 2.2 seconds, each played
            // once; the sound id is passed as the callback argument.
            TimerItem ti = TimeManager.Instance.GetTimer("NiuDanSound");
            ti.RegistCallBack(0.5f, 1, DelayPlaySound, 30016);
            ti.RegistCallBack(2.2f, 1, DelayPlaySound, 30017);
        }
        /// <summary>
        /// Timer callback. The boxed sound id is turned back into an int through its string form;
        /// anything that does not parse plays nothing.
        /// </summary>
        private void DelayPlaySound(object o)
        {
            int num = 0;
            if (Int32.TryParse(o.ToString(), out num))
            {
                SoundMgr.Instance.PlaySoundEffect(num);
            }
        }

        /// <summary>
        /// 初始化消耗
        /// </summary>
        private void InitCost()
        {
            // gacha_cost holds the item id at index 0 and the amount at index 1, read the same way
            // by the coin checks.
            root.allItemChildren[0].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Items[Data.Constant.gacha_cost[0]].icon);
            root.allItemChildren[0].textList[3].text = Data.Constant.gacha_cost[1] + "";
        }

        /// <summary>
        /// 更新按钮状态
        /// </summary>
        private void UpdateBuyBtnState()
        {
            // Sets the CanBuy, CantBuy, Buy and FreeBuy widgets and two texts. Cases are checked
            // in priority order: free first draw, not enough coins, nothing left unowned, nothing
            // reachable yet, otherwise buyable. It relies on the counts set by
            // UpdateNiuDanCanGetNumLabel, which calls it last.
            root.GetGO("Buy").SetActive(true);
            root.GetGO("FreeBuy").SetActive(false);
            if (user_present.GetModel().userInfo.first_gacha == 1)
            {
                root.GetGO("CanBuy").SetActive(true);
                root.GetGO("Buy").SetActive(false);
                root.GetGO("CantBuy").SetActive(false);
                root.GetGO("FreeBuy").SetActive(true);
            }
            else if (!user_present.CheckEnoughCoin(Data.Constant.gacha_cost[0], (ulong)Data.Constant.gacha_cost[1]))
            {
                root.GetGO("CanBuy").SetActive(true);
                root.GetGO("CantBuy").SetActive(true);
                root.allItemChildren[0].textList[10].Format("common_10", Data.GetLanguageValue(Data.Items[Data.Constant.gacha_cost[0]].name));
                root.allItemChildren[0].textList[5].gameObject.SetActive(false);
            }
            else
            {
                root.allItemChildren[0].textList[10].SetText("niudan_15");
                root.allItemChildren[0].textList[5].gameObject.SetActive(true);
                if (notHasNiuDanCount == 0)
                {
                    root.GetGO("CantBuy").SetActive(true);
                    root.GetGO("CanBuy").SetActive(false);
                    root.allItemChildren[0].textList[5].SetText("niudan_11");
                }
                else if (canGetRoleNiuDanCount == 0 && canGetTowerNiuDanCount == 0 && canGetDiceNiuDanCount == 0)
                {
                    // Finds the lowest gacha level above the player's level across all three
                    // lists, owned or not. Example: at player level 8 with entries at 5, 10 and
                    // 12, the result is 10. If no entry is above, unlockLv stays 0 and the method
                    // returns without touching CanBuy or CantBuy.
                    int playerLevel = user_present.GetLevel();
                    int lv = 0;
                    for (int i = 0; i < allRoleNiuDan.Count; i++)
                    {
                        if (playerLevel < Data.Gachas[allRoleNiuDan[i]].lv)
                        {
                            lv = Data.Gachas[allRoleNiuDan[i]].lv;
                            if (unlockLv == 0 || lv < unlockLv)
                            {
                                unlockLv = lv;
                            }
                        }
                    }
                    for (int i = 0; i < allTowerNiuDan.Count; i++)
                    {
                        if (playerLevel < Data.Gachas[allTowerNiuDan[i]].lv)
                        {
                            lv = Data.Gachas[allTowerNiuDan[i]].lv;
                            if (unlockLv == 0 || lv < unlockLv)
                            {
                                unlockLv = lv;
                            }
                        }
                    }
                    for (int i = 0; i < allDiceNiuDan.Count; i++)
                    {
                        if (playerLevel < Data.Gachas[allDiceNiuDan[i]].lv)
                        {
                            lv = Data.Gachas[allDiceNiuDan[i]].lv;
                            if (unlockLv == 0 || lv < unlockLv)
                            {
                                unlockLv = lv;
                            }
                        }
                    }
                    if (unlockLv == 0)
                    {
                        return;
                    }
                    root.GetGO("CantBuy").SetActive(true);
                    root.GetGO("CanBuy").SetActive(false);
                    root.allItemChildren[0].textList[5].Format("niudan_12", unlockLv);
                }
                else
                {
                    root.GetGO("CanBuy").SetActive(true);
                    root.GetGO("CantBuy").SetActive(false);
                }
            }
        }

        /// <summary>
        /// 更新扭蛋可获得数量文本
        /// </summary>
        private void UpdateNiuDanCanGetNumLabel()
        {
            // For each category, counts unowned entries whose level the player has reached, writes
            // that count into the category's label and hides the category's widget at 0. It then
            // updates the buy button from the new counts.
            protobuf.pbFightSetting fightSetting = prefab_present.GetModel().GetFightSetting();

            canGetRoleNiuDanCount = 0;
            for (int i = 0; i < allRoleNiuDan.Count; i++)
            {
                if (!prefab_present.HasHero.Contains(allRoleNiuDan[i]) && user_present.GetLevel() >= Data.Gachas[allRoleNiuDan[i]].lv)
                {
                    canGetRoleNiuDanCount++;
                }
            }
            root.allItemChildren[0].textList[0].Format("niudan_2", canGetRoleNiuDanCount);
            if (canGetRoleNiuDanCount == 0)
            {
                root.GetGO("Hero").SetActive(false);
            }
            else
            {
                root.GetGO("Hero").SetActive(true);
            }

            canGetTowerNiuDanCount = 0;
            for (int i = 0; i < allTowerNiuDan.Count; i++)
            {
                if (!fightSetting.tower_list.Contains(allTowerNiuDan[i]) && user_present.GetLevel() >= Data.Gachas[allTowerNiuDan[i]].lv)
                {
                    canGetTowerNiuDanCount++;
                }
            }
            root.allItemChildren[0].textList[1].Format("niudan_3", canGetTowerNiuDanCount);
            if (canGetTowerNiuDanCount == 0)
            {
                root.GetGO("Tower").SetActive(false);
            }
            else
            {
                root.GetGO("Tower").SetActive(true);
            }

            canGetDiceNiuDanCount = 0;
            for (int i = 0; i < allDiceNiuDan.Count; i++)
            {
                if (!fightSetting.dice_list.Contains(allDiceNiuDan[i]) && user_present.GetLevel() >= Data.Gachas[allDiceNiuDan[i]].lv)
                {
                    canGetDiceNiuDanCount++;
                }
            }
            root.allItemChildren[0].textList[2].Format("niudan_4", canGetDiceNiuDanCount);
            if (canGetDiceNiuDanCount == 0)
            {
                root.GetGO("Dice").SetActive(false);
            }
            else
            {
                root.GetGO("Dice").SetActive(true);
            }

            UpdateBuyBtnState();
        }

        /// <summary>
        /// 更新扭蛋机
        /// </summary>
        private void UpdateNiuDanJi()
        {
            // Picks the top machine model from how much is left. More than half of all gacha
            // entries unowned uses main02_niudan01_mod, any smaller positive count uses
            // main02_niudan02_mod, and none hides both. The half is taken of Data.Gachas.Count,
            // which includes ids outside the three ranges. Example: with 40 entries, 21 unowned
            // gives 21 > 20.0, so 01; 20 unowned gives 02.
            if (notHasNiuDanCount > Data.Gachas.Count * 0.5f)
            {
                // Swaps only when the current model differs. When no model was chosen yet, the
                // other model is hidden by name instead.
                if (niudanjiTop == null || niudanjiTop.gameObject.name != "main02_niudan01_mod")
                {
                    if (niudanjiTop != null)
                    {
                        niudanjiTop.gameObject.SetActive(false);
                    }
                    else
                    {
                        root.GetGO("main02_niudan02_mod").SetActive(false);
                    }
                    niudanjiTop = root.GetGO("main02_niudan01_mod").GetComponent<Animator>();
                }
            }
            else if (notHasNiuDanCount > 0)
            {
                if (niudanjiTop == null || niudanjiTop.gameObject.name != "main02_niudan02_mod")
                {
                    if (niudanjiTop != null)
                    {
                        niudanjiTop.gameObject.SetActive(false);
                    }
                    else
                    {
                        root.GetGO("main02_niudan01_mod").SetActive(false);
                    }
                    niudanjiTop = root.GetGO("main02_niudan02_mod").GetComponent<Animator>();
                }
            }
            else
            {
                niudanjiTop = null;
                root.GetGO("main02_niudan01_mod").gameObject.SetActive(false);
                root.GetGO("main02_niudan02_mod").gameObject.SetActive(false);
            }

            // The chosen model is made visible whether or not it was just swapped.
            if (niudanjiTop != null)
            {
                niudanjiTop.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Fills the reveal panel for buyId with the name and description from the player, tower or
        /// dice table. Only roles get a race icon. Roles and towers get a second text from a
        /// skill's niudan_des, while dice show their two point values in the extra text instead.
        /// </summary>
        private void UpdateInformation()
        {
            root.GetGO("NiuDanInfo").SetActive(true);
            root.allItemChildren[1].gameObject.SetActive(true);
            root.allItemChildren[1].textList[3].gameObject.SetActive(false);
            root.allItemChildren[1].objList[0].SetActive(false);
            if (buyId > 300000 && buyId < 400000)
            {
                root.allItemChildren[1].textList[0].SetText(Data.Players[buyId].name);
                root.allItemChildren[1].textList[1].SetText(Data.PassiveSkills[Data.Players[buyId].passive_skill_id].des);

                root.allItemChildren[1].imgList[0].gameObject.SetActive(true);
                root.allItemChildren[1].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Races[Data.Players[buyId].race].icon);

                //同英雄被动
                int skillId = Data.Player_skins[prefab_present.HeroSkin[buyId]].passive_skill_id;

                // This text reads niudan_des from the passive skill of the skin mapped in HeroSkin
                // for this role, not from the role's own passive_skill_id used above.
                root.allItemChildren[1].textList[2].SetText(Data.PassiveSkills[skillId].niudan_des);
            }
            else if (buyId > 400000 && buyId < 500000)
            {
                root.allItemChildren[1].textList[0].SetText(Data.Towers[buyId].name);
                root.allItemChildren[1].textList[1].SetText(Data.ActiveSkills[Data.Towers[buyId].active_skill_id].des);

                config_active_skill skill = Data.ActiveSkills[Data.Towers[buyId].active_skill_id];

                root.allItemChildren[1].textList[2].SetText(skill.niudan_des);

                root.allItemChildren[1].imgList[0].gameObject.SetActive(false);
            }
            else if (buyId > 200000 && buyId < 300000)
            {
                root.allItemChildren[1].textList[0].SetText(Data.Fight_dices[buyId].name);
                root.allItemChildren[1].textList[1].SetText(Data.Fight_dices[buyId].des);
                root.allItemChildren[1].textList[3].Format("dice_1", Data.Fight_dices[buyId].points[0], Data.Fight_dices[buyId].points[1]);
                root.allItemChildren[1].textList[3].gameObject.SetActive(true);

                root.allItemChildren[1].imgList[0].gameObject.SetActive(false);
            }
            // Re-lays out the description text so its height fits the new content.
            root.allItemChildren[1].textList[1].GetComponent<ContentSizeFitter>().SetLayoutVertical();
        }

        /// <summary>
        /// Rebuilds the collection book in three sections, each listing only unowned entries in
        /// sorted-list order. Entries above the player's level get a level overlay, and empty
        /// sections hide along with their headers. The local notHasNiuDanCount is a separate
        /// per-section count and leaves the field unchanged.
        /// </summary>
        private void UpdateBookView()
        {
            Transform content = root.GetGO("HeroContent").transform;
            protobuf.pbFightSetting fightSetting = prefab_present.GetModel().GetFightSetting();
            ItemChildren ic = null;
            int playerLevel = user_present.GetLevel();

            int notHasNiuDanCount = 0;
            // Clears the previous items under the content before new ones are cloned, each named
            // by its id.
            GameUtil.ReuseDestroyObj(content);
            for (int i = 0; i < allRoleNiuDan.Count; i++)
            {
                if (!prefab_present.HasHero.Contains(allRoleNiuDan[i]))
                {
                    ic = GameUtil.CloneReuseObject(content, allRoleNiuDan[i] + "").GetComponent<ItemChildren>();
                    ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Players[allRoleNiuDan[i]].small_photo);
                    if (playerLevel >= Data.Gachas[allRoleNiuDan[i]].lv)
                    {
                        ic.objList[0].SetActive(false);
                    }
                    else
                    {
                        ic.objList[0].SetActive(true);
                        ic.textList[0].Format("common_25", Data.Gachas[allRoleNiuDan[i]].lv);
                    }
                    notHasNiuDanCount++;
                }
            }
            if (notHasNiuDanCount > 0)
            {
                content.gameObject.SetActive(true);
                root.allItemChildren[2].objList[0].gameObject.SetActive(true);
            }
            else
            {
                content.gameObject.SetActive(false);
                root.allItemChildren[2].objList[0].gameObject.SetActive(false);
            }
            root.allItemChildren[0].textList[6].Format("niudan_2", notHasNiuDanCount);

            notHasNiuDanCount = 0;
            content = root.GetGO("TowerContent").transform;
            GameUtil.ReuseDestroyObj(content);
            for (int i = 0; i < allTowerNiuDan.Count; i++)
            {
                if (!fightSetting.tower_list.Contains(allTowerNiuDan[i]))
                {
                    ic = GameUtil.CloneReuseObject(content, allTowerNiuDan[i] + "").GetComponent<ItemChildren>();
                    ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Towers[allTowerNiuDan[i]].small_photo);
                    if (playerLevel >= Data.Gachas[allTowerNiuDan[i]].lv)
                    {
                        ic.objList[0].SetActive(false);
                    }
                    else
                    {
                        ic.objList[0].SetActive(true);
                        ic.textList[0].Format("common_25", Data.Gachas[allTowerNiuDan[i]].lv);
                    }
                    notHasNiuDanCount++;
                }
            }
            if (notHasNiuDanCount > 0)
            {
                content.gameObject.SetActive(true);
                root.allItemChildren[2].objList[1].gameObject.SetActive(true);
            }
            else
            {
                content.gameObject.SetActive(false);
                root.allItemChildren[2].objList[1].gameObject.SetActive(false);
            }
            root.allItemChildren[0].textList[7].Format("niudan_3", notHasNiuDanCount);

            notHasNiuDanCount = 0;
            content = root.GetGO("DiceContent").transform;
            GameUtil.ReuseDestroyObj(content);
            for (int i = 0; i < allDiceNiuDan.Count; i++)
            {
                if (!fightSetting.dice_list.Contains(allDiceNiuDan[i]))
                {
                    ic = GameUtil.CloneReuseObject(content, allDiceNiuDan[i] + "").GetComponent<ItemChildren>();
                    ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Fight_dices[allDiceNiuDan[i]].small_photo);
                    if (playerLevel >= Data.Gachas[allDiceNiuDan[i]].lv)
                    {
                        ic.objList[0].SetActive(false);
                    }
                    else
                    {
                        ic.objList[0].SetActive(true);
                        ic.textList[0].Format("common_25", Data.Gachas[allDiceNiuDan[i]].lv);
                    }
                    notHasNiuDanCount++;
                }
            }
            if (notHasNiuDanCount > 0)
            {
                content.gameObject.SetActive(true);
                root.allItemChildren[2].objList[2].gameObject.SetActive(true);
            }
            else
            {
                content.gameObject.SetActive(false);
                root.allItemChildren[2].objList[2].gameObject.SetActive(false);
            }
            root.allItemChildren[0].textList[8].Format("niudan_4", notHasNiuDanCount);
        }

        /// <summary>
        /// Runs every frame but acts only while niudanjiBall is in "start", so it relies on Init
        /// having assigned that animator. The BallBlank overlay's active flag splits the reveal
        /// into two steps. Past half the animation, the overlay shows and the ball moves to layer
        /// 23. Past the end, the ball hides, the machine returns to idle (which stops further
        /// checks) and the won model is loaded.
        /// </summary>
        public override void UpdateView(float deltatime)
        {
            if (niudanjiBall.GetCurrentAnimatorStateInfo(0).IsName("start"))
            {
                if (!root.GetGO("BallBlank").activeSelf)
                {
                    //动画播放过半时
                    if (niudanjiBall.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)
                    {
                        root.GetGO("BallBlank").SetActive(true);
                        GameUtil.changeGOLayer(ball.gameObject, 23);
                    }
                }
                else if (niudanjiBall.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f)
                {
                    ball.gameObject.SetActive(false);
                    niudanjiBall.Play("idle", 0, 0);

                    // The model is loaded under the category's named child of the machine, so the
                    // transform reset below places it at that child's position, rotation and
                    // scale.
                    GameObject go = null;
                    if (buyId > 300000 && buyId < 400000)
                    {
                        go = ResourceManager.Instance.LoadGameObject(Data.Player_skins[Data.Players[buyId].skin].model);
                        go.transform.SetParent(niudanjiBall.transform.Find("Hero"));
                        root.allItemChildren[0].textList[4].SetText("niudan_7");

                        //设置材质
                        config_player_skin ps = Data.Player_skins[Data.Players[buyId].skin];
                        SkinnedMeshRenderer smr = go.GetComponentInChildren<SkinnedMeshRenderer>();
                        // Index 1 of main_materials replaces the renderer's first material, and
                        // index 2 fills the second slot when both exist; index 0 is not used here.
                        if (ps.main_materials.Length > 1)
                        {
                            smr.material = ResourceManager.Instance.LoadMaterial("materials_main/" + ps.main_materials[1], go);
                            if (ps.main_materials.Length > 2 && smr.materials.Length > 1)
                            {
                                Material[] mats = smr.materials;
                                mats[1] = ResourceManager.Instance.LoadMaterial("materials_main/" + ps.main_materials[2], go);
                                smr.materials = mats;
                            }
                        }

                        Animator anim = go.GetComponentInChildren<Animator>();
                        if (anim != null)
                        {
                            // The unlock animation starts through a timer 0.1 seconds after
                            // loading.
                            TimeManager.Instance.GetTimer("InitModelCallBack").RegistCallBack(0.1f, 1, InitModelPlayAniCallBack, anim);
                        }
                    }
                    else if (buyId > 400000 && buyId < 500000)
                    {
                        go = ResourceManager.Instance.LoadGameObject(Data.Towers[buyId].tower);
                        go.transform.SetParent(niudanjiBall.transform.Find("Tower"));
                        root.allItemChildren[0].textList[4].SetText("niudan_8");

                        if (Data.Towers[buyId].main_materials.Length > 1)
                        {
                            go.GetComponentInChildren<SkinnedMeshRenderer>().material = ResourceManager.Instance.LoadMaterial("materials_main/" + Data.Towers[buyId].main_materials[1], go);
                        }

                        Animator anim = go.GetComponentInChildren<Animator>();
                        if (anim != null)
                        {
                            TimeManager.Instance.GetTimer("InitModelCallBack").RegistCallBack(0.1f, 1, InitModelPlayAniCallBack, anim);
                        }
                    }
                    else if (buyId > 200000 && buyId < 300000)
                    {
                        go = ResourceManager.Instance.LoadGameObject(Data.Fight_dices[buyId].model);
                        go.transform.SetParent(niudanjiBall.transform.Find("Dice"));
                        root.allItemChildren[0].textList[4].SetText("niudan_9");

                        if (Data.Fight_dices[buyId].main_materials.Length > 1)
                        {
                            go.GetComponentInChildren<SkinnedMeshRenderer>().material = ResourceManager.Instance.LoadMaterial("materials_main/" + Data.Fight_dices[buyId].main_materials[1], go);
                        }
                    }
                    // showModel is set before the transform changes so Sure and Use can destroy
                    // it.
                    showModel = go;

                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    GameUtil.changeGOLayer(go, 23);

                    // Turns off every extra object the model lists in ChildrenObj, skipping null
                    // slots.
                    ChildrenObj co = go.GetComponent<ChildrenObj>();
                    if (co != null)
                    {
                        for (int i = 0; i < co.objs.Length; i++)
                        {
                            if (co.objs[i] != null)
                            {
                                co.objs[i].SetActive(false);
                            }
                        }
                    }

                    // Detaches the model after placing it. Transform.SetParent keeps the world
                    // position by default, so the model stays where the child placed it but no
                    // longer follows the machine.
                    if (showModel != null)
                    {
                        showModel.transform.SetParent(null);
                    }

                    // Shows the info panel only now, once the won model is out.
                    UpdateInformation();
                }
            }
        }
        /// <summary>
        /// Plays the "unlock" state on the animator passed through the timer.
        /// </summary>
        private void InitModelPlayAniCallBack(object o)
        {
            (o as Animator).Play("unlock");
        }
    }
}
