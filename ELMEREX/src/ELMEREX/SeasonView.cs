/*
 * Drives the main season screen. On open it hides the popup menu, asks the model to request season
 * init data, and fills ticket count, rank, fight count, entry cost, level icon, daily reward and
 * score progress from the season model and config tables. Refresh repaints the same fields after a
 * later update without sending the request again, and also rearms the daily reward countdown,
 * which the model reports back through UpdateRewardTimer. Buttons open the intro, ranking or shop
 * request, start a match while the season is running, or toggle the rule and level tips panels.
 * Closing the screen reopens the popup menu.
 */
using System.Collections.Generic;
using fastJSON;
using protobuf;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class SeasonView : BaseView
    {
        private SeasonPresent _present;
        SeasonRoot _sRoot;
        SeasonModel _model;
        SeasonStage _stage;
        config_fight_season _table;

        public SeasonView() { }

        /// <summary>
        /// The root is cast before base Init and the presenter and model after it; InitOnce needs
        /// all three set.
        /// </summary>
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            _sRoot = root as SeasonRoot;
            var ret = base.Init(name, pre, root);

            _present = pre as SeasonPresent;
            _model = _present.GetModel();
            InitOnce();
            return ret;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;

            RigisterButtonObjectEvent(_sRoot.CloseBt, OnClose);

            // objs[0] to objs[3] all route to OnClick, which dispatches on the clicked object's
            // name.
            for (int i = 0; i < 4; i++)
            {
                RigisterButtonObjectEvent(_sRoot.objs[i], OnClick);
            }
            RigisterButtonObjectEvent(_sRoot.objs[3], OnShowSeasonTips);
            RigisterButtonObjectEvent(_sRoot.objs[5], OnHideSeasonTips);
            RigisterButtonObjectEvent(_sRoot.objs[6], OnClick);
            RigisterButtonObjectEvent(_sRoot.objs[8], OnCloseLvTips);
            RigisterButtonObjectEvent(_sRoot.objs[9], OnShowLvTips);
        }

        void OnViewOpen(BaseView v)
        {
            Init();
        }

        /// <summary>
        /// Routing depends on scene object names, so renaming a button in the scene stops its case
        /// from matching; "Task" has no action.
        /// </summary>
        void OnClick(GameObject g)
        {
            switch (g.name)
            {
                case "Introduction":
                    var iPresent = PresenterMgr.Instance.GetPresenter<SeasonIntroPresent>("seasonintro");
                    iPresent.OpenView("seasonintro");
                    break;
                case "Shop":
                    // The shop view is not opened here; only the model's shop info request is
                    // sent.
                    var sPresent = PresenterMgr.Instance.GetPresenter<SeasonShopPresent>("seasonshop");
                    var sModel = sPresent.GetModel<SeasonShopModel>();
                    sModel.C2S_FightShopInfo();
                    break;
                case "Task":
                    break;
                case "Ranking":
                    var rPresent = PresenterMgr.Instance.GetPresenter<SeasonRankingPresent>("seasonranking");
                    rPresent.OpenView("seasonranking");
                    break;
                case "FightBt":
                    BattleManager.battleType = BattleType.Default;
                    // Only a running season starts a match. Any other stage shows a tip keyed by
                    // its lowercased name, e.g. Prepare gives "season_prepare" and Result gives
                    // "season_result".
                    var mStage = (SeasonStage) _model.FightSeasonInfo.stage.GetValueOrDefault();
                    if (mStage == SeasonStage.OnGoing)
                    {
                        var mg = new pbMatchType();
                        // This type and sub type pair matches the pair Init passes to
                        // GetFightReward for the entry cost it displays.
                        mg.type = 3;
                        mg.sub_type = 1;
                        var matchPrs = PresenterMgr.Instance.GetPresenter("match") as MatchPresent;
                        matchPrs.StartMatch(mg);
                    }
                    else
                    {
                        var tips = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                        var param = new TipsParam();
                        param.Key = "season_" + mStage.ToString().ToLower();
                        param.Type = TipsType.Default;
                        tips.ShowTip(param);
                    }
                    break;
            }
        }

        /// <summary>
        /// After closing, the main view, if present, rechecks its season marker, and the popup menu
        /// that Init closed is opened again.
        /// </summary>
        void OnClose(GameObject go)
        {
            Close();

            MainPresent _prs = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
            MainView _mv = _prs.GetView("main") as MainView;
            if (null != _mv)
            {
                _mv.CheckSeasonTip();
            }
            PresenterMgr.Instance.OpenView("popmenu");
        }

        void OnViewClose(BaseView v)
        {
            // The model's ranking callback is cleared when the screen closes; Init later clears
            // the ranking data on the next open.
            _model.RankingDataCB = null;
        }

        #region View Logic
        /// <summary>
        /// Fills every field on open. The level tips panel is hidden first, and each return below
        /// leaves the screen partly filled.
        /// </summary>
        private void Init()
        {
            _sRoot.objs[7].SetActive(false);
            PresenterMgr.Instance.CloseView("popmenu");
            var season = _model.FightSeasonInfo;

            // With no season info, neither the request nor any filling happens.
            if (season == null)
                return;
            // The request is sent before the table lookup, so it goes out even for a season id
            // with no config.
            _model.C2S_FightSeasonInit();
            // On a failed lookup TryGetValue sets _table to null, which makes Refresh return at
            // once until a later open succeeds.
            if (!Data.Fight_seasons.TryGetValue(season.id.GetValueOrDefault(), out _table))
                return;
            _stage = (SeasonStage) season.stage.GetValueOrDefault();
            if (_stage == SeasonStage.Error)
                return;
            // The same time text is formatted once per theme entry from start_time and result_time
            // elements 1 to 4; an empty theme array leaves the time text unset.
            for (int i = 0; i < _table.theme.Length; i++)
            {
                var theme = Data.Themes[_table.theme[i]];
                _sRoot.Time.Format("season_1",
                    _table.start_time[1], _table.start_time[2], _table.start_time[3], _table.start_time[4],
                    _table.result_time[1], _table.result_time[2], _table.result_time[3], _table.result_time[4]);
            }

            _sRoot.allItemChildren[0].textList[0].text = _model.FightSeasonInfo.ticket + string.Empty;
            _sRoot.allItemChildren[0].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(AssetBundleName.UI_COMMON, Data.Items[5].icon);
            _sRoot.CurrentSeason.text = "S5";
            _sRoot.MyRank.text = _model.FightSeasonInfo.my_rank + string.Empty;
            _sRoot.BattleCount.text = _model.FightSeasonInfo.fight_count + string.Empty;
            // enter_cost[0] is [itemId, amount]; the item's icon and the amount are shown as the
            // match entry cost.
            var reward = Data.GetFightReward(3, 1);
            _sRoot.allItemChildren[2].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(AssetBundleName.UI_COMMON, Data.Items[reward.enter_cost[0][0]].icon);
            _sRoot.allItemChildren[2].textList[0].text = reward.enter_cost[0][1] + string.Empty;

            // The current level follows the present score, while maxConfig below follows the best
            // score; the icon and name show the best, and progress shows the current.
            var lvconfig = Data.GetCurrentLv(season.score.GetValueOrDefault());
            if (lvconfig != null)
            {
                // The daily reward is JSON whose first element is [itemId, count]; for example,
                // [[101,20]] shows item 101's icon and the text "20".
                if (JSON.Parse(lvconfig.season_daily_task_reward) is List<object> list &&
                    list.Count > 0)
                {
                    int itemid = 0;
                    list = list[0] as List<object>;
                    itemid = System.Convert.ToInt32(list[0]);
                    if (Data.Items.TryGetValue(itemid, out config_item econfig))
                    {
                        _sRoot.allItemChildren[1].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(AssetBundleName.UI_COMMON, econfig.icon);
                        _sRoot.allItemChildren[1].imgList[2].overrideSprite = ResourceManager.Instance.LoadSprite(AssetBundleName.UI_SEASON, lvconfig.gift_ico);
                        _sRoot.allItemChildren[1].textList[0].text = list[1] + string.Empty;
                    }
                }
                // Example: score 120 with condition[1] 200 shows "120/200".
                _sRoot.CurrentScore.text = season.score.GetValueOrDefault() + "/" + lvconfig.condition[1];
            }


            var maxConfig = Data.GetCurrentLv(season.max_score.GetValueOrDefault());
            _sRoot.Icon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", maxConfig.ico + "_b");
            _sRoot.LvName.SetText(maxConfig.ico_des);
            // Progress is updated only when a next level exists; at the top level the bar keeps
            // its previous fill. For example, 120/200 gives 0.6, and Clamp01 caps any overflow at
            // 1.
            if (Data.Fight_levels.TryGetValue(lvconfig.id + 1, out config_fight_level nextConfig))
            {
                _sRoot.Progress.fillAmount = Mathf.Clamp01(season.score.GetValueOrDefault() * 1f / lvconfig.condition[1]);
            }

            _sRoot.allItemChildren[1].objList[0].SetActive(false);
            switch (_stage)
            {
                case SeasonStage.Prepare:
                    break;
                case SeasonStage.OnGoing:
                    // A ready reward (is_reward 1) shows the claim button. Otherwise the named
                    // timer is removed and then fetched again so that only one SRewardTimer drives
                    // the model's RewardTimer.
                    if (_model.DayReward.is_reward.GetValueOrDefault() == 1 && _model.DayReward.is_reward != null)
                    {
                        _sRoot.allItemChildren[1].objList[0].SetActive(true);
                        RigisterButtonObjectEvent(_sRoot.allItemChildren[1].objList[0], OnGetDailyReward);
                    }
                    else
                    {
                        _sRoot.allItemChildren[1].objList[0].SetActive(false);
                        TimeManager.Instance.RemoveTimer("SRewardTimer");
                        var timer = TimeManager.Instance.GetTimer("SRewardTimer");
                        timer.RegistCallBack(1f, 0, _model.RewardTimer, null, true);
                    }
                    break;
                case SeasonStage.Result:
                    break;
            }

            _model.ClearRankingData();

            UpdateTips();
            // AutoFight is one-shot and is cleared before the call. The call simulates the fight
            // button, so objs[6] must be named "FightBt" for OnClick to start the match.
            if (_present.AutoFight)
            {
                _present.AutoFight = false;
                OnClick(_sRoot.objs[6]);
            }
        }

        /// <summary>
        /// Unlike Init, this does not send the season init request. It does nothing until Init has
        /// found the season's table: a reply can come while the screen is still loading.
        /// </summary>
        public void Refresh()
        {
            if (_table == null)
                return;
            var season = _model.FightSeasonInfo;
            _stage = (SeasonStage) season.stage.GetValueOrDefault();
            if (_stage == SeasonStage.Error)
                return;
            for (int i = 0; i < _table.theme.Length; i++)
            {
                var theme = Data.Themes[_table.theme[i]];
                _sRoot.Time.Format("season_1",
                    _table.start_time[1], _table.start_time[2], _table.start_time[3], _table.start_time[4],
                    _table.result_time[1], _table.result_time[2], _table.result_time[3], _table.result_time[4]);
            }

            _sRoot.allItemChildren[0].textList[0].text = _model.FightSeasonInfo.ticket + string.Empty;
            _sRoot.allItemChildren[0].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(AssetBundleName.UI_COMMON, Data.Items[5].icon);
            _sRoot.CurrentSeason.text = "S5";
            _sRoot.MyRank.text = _model.FightSeasonInfo.my_rank + string.Empty;
            _sRoot.BattleCount.text = _model.FightSeasonInfo.fight_count + string.Empty;
            var reward = Data.GetFightReward(3, 1);
            _sRoot.allItemChildren[2].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(AssetBundleName.UI_COMMON, Data.Items[reward.enter_cost[0][0]].icon);
            _sRoot.allItemChildren[2].textList[0].Format("season_8", reward.enter_cost[0][1]);


            var lvconfig = Data.GetCurrentLv(season.score.GetValueOrDefault());
            if (lvconfig != null)
            {
                if (JSON.Parse(lvconfig.season_daily_task_reward) is List<object> list &&
                    list.Count > 0)
                {
                    int itemid = 0;
                    list = list[0] as List<object>;
                    itemid = System.Convert.ToInt32(list[0]);
                    if (Data.Items.TryGetValue(itemid, out config_item econfig))
                    {
                        _sRoot.allItemChildren[1].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(AssetBundleName.UI_COMMON, econfig.icon);
                        _sRoot.allItemChildren[1].imgList[2].overrideSprite = ResourceManager.Instance.LoadSprite(AssetBundleName.UI_SEASON, lvconfig.gift_ico);
                        _sRoot.allItemChildren[1].textList[0].text = list[1] + string.Empty;
                    }
                }
                // Here the target is condition[1] + 1, e.g. score 120 and condition 200 shows
                // "120/201", while Init shows "120/200".
                _sRoot.CurrentScore.text = season.score.GetValueOrDefault() + "/" + (lvconfig.condition[1] + 1);
            }


            var maxConfig = Data.GetCurrentLv(season.max_score.GetValueOrDefault());
            _sRoot.Icon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", maxConfig.ico + "_b");
            _sRoot.LvName.SetText(maxConfig.ico_des);
            if (Data.Fight_levels.TryGetValue(lvconfig.id + 1, out config_fight_level nextConfig))
            {
                _sRoot.Progress.fillAmount = Mathf.Clamp01(season.score.GetValueOrDefault() * 1f / lvconfig.condition[1]);
            }

            _sRoot.allItemChildren[1].objList[0].SetActive(false);
            switch (_stage)
            {
                case SeasonStage.Prepare:
                    break;
                case SeasonStage.OnGoing:
                    if (_model.DayReward.is_reward.GetValueOrDefault() == 1 && _model.DayReward.is_reward != null)
                    {
                        _sRoot.allItemChildren[1].objList[0].SetActive(true);
                        RigisterButtonObjectEvent(_sRoot.allItemChildren[1].objList[0], OnGetDailyReward);
                    }
                    else
                    {
                        // RewardTimer is called once directly before the timer is rearmed, so the
                        // countdown text updates at once rather than waiting for the timer.
                        _model.RewardTimer(null);
                        _sRoot.allItemChildren[1].objList[0].SetActive(false);

                        TimeManager.Instance.RemoveTimer("SRewardTimer");
                        var timer = TimeManager.Instance.GetTimer("SRewardTimer");
                        timer.RegistCallBack(1f, 0, _model.RewardTimer, null, true);
                    }
                    break;
                case SeasonStage.Result:
                    break;
            }

            // UpdateDailyReward runs last and redoes the stage check, so its button state and
            // cleared countdown text are what stay on screen.
            UpdateTickets();
            UpdateTips();
            UpdateDailyReward();
        }

        /// <summary>
        /// Splits the seconds into hours, minutes and seconds; for example, 3725 gives 1, 2 and 5
        /// and shows "01:02:05" followed by the season_7 text. Zero or negative clears the text and
        /// shows the claim button.
        /// </summary>
        public void UpdateRewardTimer(int left)
        {
            // Returns when the root was never set, so timer callbacks before Init do nothing.
            if (_sRoot == null)
                return;
            if (left > 0)
            {
                int h = left / 3600;
                int m = (left - h * 3600) / 60;
                int s = left - 3600 * h - 60 * m;
                _sRoot.allItemChildren[1].textList[1].text =
                    $"{h:D2}:{m:D2}:{s:D2} {Data.GetLanguageValue("season_7")}";
            }
            else
            {
                _sRoot.allItemChildren[1].textList[1].text = string.Empty;
                _sRoot.allItemChildren[1].objList[0].SetActive(true);
            }
        }

        public void UpdateTickets()
        {
            _sRoot.allItemChildren[0].textList[0].text = _model.FightSeasonInfo.ticket + string.Empty;
        }

        /// <summary>
        /// Rereads the stage and resets the claim button. While the season is running, a ready
        /// reward shows it and registers the claim; otherwise it stays hidden. In both cases the
        /// countdown text is cleared.
        /// </summary>
        void UpdateDailyReward()
        {
            _stage = (SeasonStage) _model.FightSeasonInfo.stage.GetValueOrDefault();
            _sRoot.allItemChildren[1].objList[0].SetActive(false);
            switch (_stage)
            {
                case SeasonStage.OnGoing:
                    if (_model.DayReward.is_reward.GetValueOrDefault() == 1 && _model.DayReward.is_reward != null)
                    {
                        _sRoot.allItemChildren[1].textList[1].text = string.Empty;
                        _sRoot.allItemChildren[1].objList[0].SetActive(true);
                        RigisterButtonObjectEvent(_sRoot.allItemChildren[1].objList[0], OnGetDailyReward);
                    }
                    else
                    {
                        _sRoot.allItemChildren[1].objList[0].SetActive(false);
                        _sRoot.allItemChildren[1].textList[1].text = string.Empty;
                    }

                    break;
                case SeasonStage.Prepare:
                case SeasonStage.Result:
                    break;
            }
        }

        /// <summary>
        /// Sends the claim request to the model; the screen updates through later calls such as
        /// Refresh.
        /// </summary>
        void OnGetDailyReward(GameObject g)
        {
            _model.C2S_GetDailyReward();
        }

        /// <summary>
        /// Toggles the rules panel objs[4]. When opening, it sets the rule text and sizes both the
        /// grid cell and its rect to the text's preferred height so the full rule fits.
        /// </summary>
        void OnShowSeasonTips(GameObject g)
        {
            if (_sRoot.objs[4].activeInHierarchy)
            {
                _sRoot.objs[4].SetActive(false);
                return;
            }

            _sRoot.objs[4].SetActive(true);
            // Without a table from Init, the panel opens with its previous text and size.
            if (_table != null)
            {
                _sRoot.Rule.SetText(_table.season_rule);
                var lay = _sRoot.Group;
                var size = lay.cellSize;
                size.y = _sRoot.Rule.preferredHeight;
                lay.cellSize = size;
                var rect = lay.transform as RectTransform;
                size = rect.sizeDelta;
                size.y = _sRoot.Rule.preferredHeight;
                rect.sizeDelta = size;
            }
        }

        void OnHideSeasonTips(GameObject g)
        {
            _sRoot.objs[4].SetActive(false);
        }

        /// <summary>
        /// Same sizing as the season rules: the grid cell and its rect height follow the trimmed
        /// level description's preferred height.
        /// </summary>
        void OnShowLvTips(GameObject g)
        {
            _sRoot.objs[7].SetActive(true);
            var v = Data.GetLanguageValue("season_rule_2");
            // Trailing whitespace is trimmed so it does not add empty height to preferredHeight.
            _sRoot.LvDesc.text = v.TrimEnd();
            var lay = _sRoot.objs[7].GetComponentInChildren<GridLayoutGroup>();
            var size = lay.cellSize;
            size.y = _sRoot.LvDesc.preferredHeight;
            lay.cellSize = size;
            var rect = lay.transform as RectTransform;
            size = rect.sizeDelta;
            size.y = _sRoot.LvDesc.preferredHeight;
            rect.sizeDelta = size;
        }

        void OnCloseLvTips(GameObject g)
        {
            _sRoot.objs[7].SetActive(false);
        }

        /// <summary>
        /// Opens the ranking view through its presenter name, as the "Ranking" case in OnClick
        /// does.
        /// </summary>
        void OnRankingBtClick(GameObject go)
        {
            var sPresent = PresenterMgr.Instance.GetPresenter<SeasonRankingPresent>("seasonranking");
            sPresent.OpenView("seasonranking");
        }

        /// <summary>
        /// Opens the season reward view through its presenter name.
        /// </summary>
        void OnRewardBtClick(GameObject go)
        {
            var sPresent = PresenterMgr.Instance.GetPresenter<SeasonRewardPresent>("seasonreward");
            sPresent.OpenView("seasonreward");
        }

        /// <summary>
        /// Called at the end of Init and Refresh; with an empty body it changes nothing on screen.
        /// </summary>
        public void UpdateTips()
        {
        }

        #endregion
    }
}
