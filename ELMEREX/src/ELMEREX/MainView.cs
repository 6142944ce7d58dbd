using System;
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    /// <summary>
    /// The lobby. MainRoot's buttons and the lobby scene's objects open the screens of the game;
    /// on open it shows the lineup in the scene, the players online per mode, the lottery timer and
    /// the chest, season and level-up tips, then runs what the finish screen or the login asked
    /// for (rematch, ranked rematch, room, another view).
    /// </summary>
    public class MainView : BaseView
    {
        private MainPresent _present;
        private MainRoot _root;
        private bool _collapsed;
        private int _lotteryTime;

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool b = base.Init(name, pre, root);
            _present = pre as MainPresent;
            _root = root as MainRoot;
            InitOnce();
            return b;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            RigisterButtonObjectEvent(_root.Match, ClickMatchBtn);
            RigisterButtonObjectEvent(_root.Season, ClickSeasonBtn);
            RigisterButtonObjectEvent(_root.SeasonBt, ClickSeasonBtn);
            RigisterButtonObjectEvent(_root.Room, ClickRoomBtn);
            RigisterButtonObjectEvent(_root.Pve, ClickPveBtn);
            RigisterButtonObjectEvent(_root.FirstReward, ClickPveBtn);
            RigisterButtonObjectEvent(_root.CollapseBt, ClickCollapseBtn);
            RigisterButtonObjectEvent(_root.CollapseBt_1, ClickCollapseBtn);
            RigisterButtonObjectEvent(_root.smallChest.gameObject, ClickSmallChestBtn);
            RigisterButtonObjectEvent(_root.bigChest.gameObject, ClickBigChestBtn);
            RigisterButtonObjectEvent(_root.chouJiang.gameObject, ClickChouJiangBtn);
            RigisterButtonObjectEvent(_root.FightLvUp, ClickFightLvUp);
        }

        void OnViewOpen(BaseView v)
        {
            MessageCenter.AddMsgListener("MatchStatChange", OnMatchStatChange);
            MessageCenter.AddMsgListener("FightPlayerCount", OnFightPlayerCount);
            MessageCenter.AddMsgListener("TaskInit", OnTipsChange);
            MessageCenter.AddMsgListener("MissionChange", OnTipsChange);
            MessageCenter.AddMsgListener("SeasonInfoChange", OnTipsChange);
            MessageCenter.AddMsgListener("LotteryInfo", OnLotteryInfo);
            OpenPopMenu();
            InitScene();
            _present.CheckFightPlayerCount();
            PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab").GetLotteryInfo();
            // The season tips and level-up checks, and the fight result, read the season info.
            PresenterMgr.Instance.GetPresenter<SeasonPresent>("season").GetModel().C2S_FightSeasonInit();
            _root.FightLvUp.SetActive(false);
            UpdateTips();
            CheckSeasonTip();
            CheckLvUp();
            AutoOpen();
            _present.MainInitFinishCallBack();
        }

        void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("MatchStatChange", OnMatchStatChange);
            MessageCenter.RemoveMsgListener("FightPlayerCount", OnFightPlayerCount);
            MessageCenter.RemoveMsgListener("TaskInit", OnTipsChange);
            MessageCenter.RemoveMsgListener("MissionChange", OnTipsChange);
            MessageCenter.RemoveMsgListener("SeasonInfoChange", OnTipsChange);
            MessageCenter.RemoveMsgListener("LotteryInfo", OnLotteryInfo);
            TimeManager.Instance.RemoveTimer("MainLotteryTimer");
        }

        #region 场景
        /// <summary>
        /// Shows the lobby scene with the lineup, blurs it behind the panel, and binds the scene
        /// objects to the screens they open.
        /// </summary>
        void InitScene()
        {
            MainScene scene = _present.mainScene;
            if (scene == null)
            {
                return;
            }
            _present.ShowHideSceneAllObject(true);
            _present.ShowHideSceneViewObject(false);
            _present.UpdateShowRole();
            _present.UpdateShowTower();
            _present.UpdateShowDice();
            _present.UpdateShowPrefab();
            if (_present.Loading)
            {
                // The login path keeps the door; the scene's objects come in with its animation.
                _present.Loading = false;
                scene.StartSceneAnimation();
            }

            if (_present.Camera_Bg != null && _present.Camera_Bg_Blur != null)
            {
                _present.Camera_Bg_Blur.GetGaussianBlur(tex => _root.Bg_Scene.texture = tex);
            }

            Camera cam = _present.Main_Camera;
            LayerMask mask = ~0;
            BindScene(scene.transform.Find("dynamic/main02_Modular/mail"), cam, mask, go => PresenterMgr.Instance.OpenView("mail"));
            BindScene(scene.transform.Find("dynamic/main02_Modular/information"), cam, mask, go => OpenView("friend"));
            BindScene(scene.transform.Find("dynamic/main02_Modular/kanban"), cam, mask, ClickKanban);
            BindScene(scene.transform.Find("dynamic/main02_Modular/main02_mofang"), cam, mask, ClickMofang);
            BindScene(scene.transform.Find("dynamic/main02_niudanji"), cam, mask, ClickNiuDan);
            BindScene(scene.main_role, cam, mask, go => OpenView("role"));
            BindScene(scene.main_tower, cam, mask, go => OpenView("tower"));
            BindScene(scene.main_dice, cam, mask, go => OpenView("dice"));
            BindScene(scene.main_prefab, cam, mask, go => OpenView("defaultitem"));
        }

        void BindScene(Transform t, Camera cam, LayerMask mask, Action<GameObject> onClick)
        {
            if (t != null)
            {
                SceneObjectClick.Get(t.gameObject, cam, mask, onClick);
            }
        }

        void ClickKanban(GameObject go)
        {
            if (Data.CheckConditon(17))
            {
                PresenterMgr.Instance.GetPresenter<BulletinBoadrdPresent>("bulletinboard").GetModel<BulletinBoadrdModel>().C2S_GetBulletinBoardList();
            }
        }

        void ClickNiuDan(GameObject go)
        {
            if (Data.CheckConditon(14))
            {
                PresenterMgr.Instance.GetPresenter<NiuDanPresent>("niudan").lastView = "main";
                OpenView("niudan");
            }
        }

        /// <summary>
        /// The camera flies to the block layout before its screen opens.
        /// </summary>
        void ClickMofang(GameObject go)
        {
            if (_present.IsCameraPlayingAnimationName("blocklayout"))
            {
                return;
            }
            _present.SetCameraAnimatorParam("speed", 1);
            _present.CameraPlayAnimator("blocklayout", 0, 0f);
            OpenView("blocklayout");
        }
        #endregion

        /// <summary>
        /// Leaves the lobby for a screen whose back button opens "main" again. The season, mail and
        /// board windows open over the lobby instead.
        /// </summary>
        void OpenView(string name)
        {
            Close();
            PresenterMgr.Instance.OpenView(name);
        }

        #region 按钮
        void ClickMatchBtn(GameObject go)
        {
            StartMatch((int)GameMode.Normal, 1);
        }

        void StartMatch(int type, int subType)
        {
            BattleManager.battleType = BattleType.Default;
            pbMatchType mt = new pbMatchType();
            mt.type = type;
            mt.sub_type = subType;
            MatchPresent match = PresenterMgr.Instance.GetPresenter<MatchPresent>("match");
            match.MatchType = mt;
            match.StartMatch(mt);
        }

        void ClickSeasonBtn(GameObject go)
        {
            PresenterMgr.Instance.OpenView("season");
        }

        void ClickRoomBtn(GameObject go)
        {
            PresenterMgr.Instance.GetPresenter<RoomPresent>("room").GetModel<RoomModel>().C2S_CreateRoom();
        }

        void ClickPveBtn(GameObject go)
        {
            OpenView("practice");
        }

        void ClickCollapseBtn(GameObject go)
        {
            _collapsed = !_collapsed;
            _root.CollapseGo.gameObject.SetActive(!_collapsed);
            _root.CollapseBt.SetActive(!_collapsed);
            _root.CollapseBt_1.SetActive(_collapsed);
        }

        /// <summary>
        /// The small chest is the mission list.
        /// </summary>
        public void ClickSmallChestBtn(GameObject go = null)
        {
            OpenView("mission");
        }

        /// <summary>
        /// The big chest holds the season rewards.
        /// </summary>
        void ClickBigChestBtn(GameObject go)
        {
            PresenterMgr.Instance.OpenView("seasonreward");
        }

        void ClickChouJiangBtn(GameObject go)
        {
            OpenView("prefab");
        }

        void ClickFightLvUp(GameObject go)
        {
            _root.FightLvUp.SetActive(false);
        }
        #endregion

        /// <summary>
        /// Runs what an earlier screen left for the lobby, once.
        /// </summary>
        void AutoOpen()
        {
            if (_present.AutoOpenRoom)
            {
                _present.AutoOpenRoom = false;
                OpenView("room");
            }
            else if (_present.AutoMatch)
            {
                _present.AutoMatch = false;
                StartMatch(_present.Fid, _present.Subid);
            }
            else if (_present.AutoSeason)
            {
                _present.AutoSeason = false;
                PresenterMgr.Instance.GetPresenter<SeasonPresent>("season").AutoFight = true;
                PresenterMgr.Instance.OpenView("season");
            }
            else if (!string.IsNullOrEmpty(_present.AutoOpenView))
            {
                string view = _present.AutoOpenView;
                _present.AutoOpenView = null;
                OpenView(view);
            }
        }

        void OnMatchStatChange(KeyValuesUpdate kvu)
        {
            MatchPresent match = PresenterMgr.Instance.GetPresenter<MatchPresent>("match");
            switch (kvu.Key)
            {
                case "Start":
                    match.OpenView("match");
                    break;
                case "Cancel":
                    match.CloseView("match");
                    break;
                case "Success":
                    MatchView mv = match.GetView("match") as MatchView;
                    if (mv != null)
                    {
                        mv.OnMatchSuccess();
                    }
                    break;
            }
        }

        /// <summary>
        /// Players in a fight per mode: Normal in the match button, Ranking in the season one.
        /// </summary>
        void OnFightPlayerCount(KeyValuesUpdate kvu)
        {
            pbFightPlayCountList list = kvu.Values as pbFightPlayCountList;
            if (list == null)
            {
                return;
            }
            for (int i = 0; i < list.list.Count; i++)
            {
                pbFightPlayCount c = list.list[i];
                if (c.id.GetValueOrDefault() == (int)GameMode.Normal)
                {
                    _root.MatchPlayer.text = c.num.GetValueOrDefault() + string.Empty;
                }
                else if (c.id.GetValueOrDefault() == (int)GameMode.Ranking)
                {
                    _root.SeasonPlayer.text = c.num.GetValueOrDefault() + string.Empty;
                }
            }
        }

        void OnLotteryInfo(KeyValuesUpdate kvu)
        {
            pbLotteryInfo info = kvu.Values as pbLotteryInfo;
            if (info == null)
            {
                return;
            }
            _lotteryTime = info.next_time.GetValueOrDefault();
            TimeManager.Instance.RemoveTimer("MainLotteryTimer");
            LotteryTimer();
            if (info.free_times.GetValueOrDefault() == 0)
            {
                TimeManager.Instance.GetTimer("MainLotteryTimer").RegistCallBack(1f, 0, LotteryTimer);
            }
        }

        void LotteryTimer(object o = null)
        {
            int left = _lotteryTime - TimeManager.Instance.ServerTimeStamp;
            if (left < 0)
            {
                left = 0;
            }
            _root.ChouJiangTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", left / 3600, left / 60 % 60, left % 60);
        }

        /// <summary>
        /// The menu bar shows the season tickets, so it opens once the season info has come.
        /// </summary>
        void OpenPopMenu()
        {
            if (PresenterMgr.Instance.GetPresenter<SeasonPresent>("season").GetModel().FightSeasonInfo != null)
            {
                PresenterMgr.Instance.OpenView("popmenu");
            }
        }

        void OnTipsChange(KeyValuesUpdate kvu)
        {
            OpenPopMenu();
            UpdateTips();
            CheckSeasonTip();
        }

        /// <summary>
        /// The small chest opens when a finished mission waits for its reward and shakes when the
        /// number of open missions changed since the last look.
        /// </summary>
        public void UpdateTips()
        {
            MissionPresent mission = PresenterMgr.Instance.GetPresenter<MissionPresent>("mission");
            if (mission.GetMissionList() == null)
            {
                return;
            }
            _root.smallChest.SetBool("open", mission.CheckFinishNotGetRewardMissionCount());
            int count = mission.GetNotFinishMissionCount();
            if (_present.lastMissionValue >= 0 && count != _present.lastMissionValue)
            {
                _root.smallChest.Play("shake", 0, 0f);
            }
            _present.lastMissionValue = count;
        }

        /// <summary>
        /// The season button shows its tip while the season runs and the daily reward waits.
        /// </summary>
        public void CheckSeasonTip()
        {
            SeasonModel season = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season").GetModel();
            bool tip = season.FightSeasonInfo != null && season.DayReward != null
                && (SeasonStage)season.FightSeasonInfo.stage.GetValueOrDefault() == SeasonStage.OnGoing
                && season.DayReward.is_reward.GetValueOrDefault() == 1;
            _root.bigChest.SetBool("open", tip);
        }

        /// <summary>
        /// A pending level-up (lastLv, kept by UserModel) shows the level-up window first; its
        /// confirm button comes back to CheckFightLvUp.
        /// </summary>
        public void CheckLvUp()
        {
            if (_present.lastLv > 0)
            {
                PresenterMgr.Instance.GetPresenter<PopMenuPresent>("popmenu").OpenView("lvup");
            }
            else
            {
                CheckFightLvUp();
            }
        }

        /// <summary>
        /// Shows FightLvUp when the season level went up since the season info was first read.
        /// </summary>
        public void CheckFightLvUp()
        {
            SeasonModel season = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season").GetModel();
            if (season.FightSeasonInfo == null || season.LastSeasonInfo == null)
            {
                return;
            }
            config_fight_level last = Data.GetCurrentLv(season.LastSeasonInfo.score.GetValueOrDefault());
            config_fight_level cur = Data.GetCurrentLv(season.FightSeasonInfo.score.GetValueOrDefault());
            if (last != null && cur != null && cur.id > last.id)
            {
                _root.FightLvUp.SetActive(true);
                for (int i = 0; i < _root.stars.Length; i++)
                {
                    _root.stars[i].gameObject.SetActive(i < cur.id - last.id);
                }
            }
            season.LastSeasonInfo.score = season.FightSeasonInfo.score;
        }
    }
}
