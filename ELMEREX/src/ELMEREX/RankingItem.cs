/*
 * Fills one row of the season ranking list, either from a ranked user delivered by the view or,
 * through InitSelf, from a record built from the local player's data. Init draws the rank badge,
 * the level icon from the score, the chosen hero, tower and dice images, and the value that
 * belongs to the selected tab. When the last row is filled, ScrollCellIndex asks the model for the
 * next page. If the SeasonRankingView is not set yet, it is looked up through the presenter
 * manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    public class RankingItem : MonoBehaviour
    {
        public GameObject Type1;
        public GameObject Type2;
        public Image TopBg;
        public Image NormalBg;
        public Image Icon;
        public Image Role;
        public Image Tower;
        public Image Dice;
        public Image ValueIcon1;
        public Image ValueIcon2;
        public Text No;
        public Text Name;
        public Text Gold;
        public Text Score;
        public Text Rate;
        public Text PlayerLv;

        private pbFightSeasonUser _user;

        private SeasonRankingView _view;

        public pbFightSeasonUser User { get { return _user; } }
        public bool IsSelf { get { return _isSelf; } }

        void Start()
        {

        }

        /// <summary>
        /// Reads _user, _no and the view's selected tab, so both callers set those before calling
        /// it.
        /// </summary>
        void Init()
        {
            Name.text = _user.name;
            No.text = string.Empty;
            TopBg.gameObject.SetActive(false);
            NormalBg.gameObject.SetActive(false);
            Type1.SetActive(false);
            Type2.SetActive(false);
            // Ranks at or below 0 or above 500 show a localized label instead of a number. Ranks
            // 1, 2 and 3 each get their own top background, and ranks 4 to 500 print the number on
            // the normal background.
            if (_no <= 0 || _no > 500)
            {
                NormalBg.gameObject.SetActive(true);
                No.SetText("season_ranking_2");

            }
            else if (_no == 1)
            {
                TopBg.gameObject.SetActive(true);
                TopBg.overrideSprite = ResourceManager.Instance.LoadSprite("ui/seasonranking", "alt1_seasonranking_bg_sjpm_01");

            }
            else if (_no == 2)
            {
                TopBg.gameObject.SetActive(true);
                TopBg.overrideSprite = ResourceManager.Instance.LoadSprite("ui/seasonranking", "alt1_seasonranking_bg_sjpm_02");

            }
            else if (_no == 3)
            {
                TopBg.gameObject.SetActive(true);
                TopBg.overrideSprite = ResourceManager.Instance.LoadSprite("ui/seasonranking", "alt1_seasonranking_bg_sjpm_03");

            }
            else
            {
                NormalBg.gameObject.SetActive(true);
                No.text = _no + string.Empty;
            }

            // The level badge icon comes from the config level that matches the user's score.
            var config = Data.GetCurrentLv(_user.score.GetValueOrDefault());
            Icon.overrideSprite = ResourceManager.Instance
                .LoadSprite("ui/common", config.ico);

            //等级
            PlayerLv.text = _user.lv + string.Empty;
            //特色人物
            config_player cp = null;
            // Each of the hero, tower and dice images is shown only when its id is found in the
            // matching config table. Otherwise that image is left as it was.
            if (Data.Players.TryGetValue(_user.player_id.Value, out cp))
            {
                Role.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", cp.small_photo);
                Role.gameObject.SetActive(true);
            }

            //特色场景
            config_tower ct = null;
            if (Data.Towers.TryGetValue(_user.tower_id.Value, out ct))
            {
                Tower.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", ct.small_photo);
                Tower.gameObject.SetActive(true);
            }

            //特色骰子
            config_fight_dice cd = null;
            if (Data.Fight_dices.TryGetValue(_user.dice.Value, out cd))
            {
                Dice.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", cd.small_photo);
                Dice.gameObject.SetActive(true);
            }

            // Tab1 shows the user's value in the Gold field with the icon of item 5. Tab2 shows
            // the value as a score with the icon of item 4, plus the win rate.
            if (_view.TabSelected.name == "Tab1")
            {
                Type1.SetActive(true);
                Gold.text = _user.value.GetValueOrDefault() + string.Empty;
                ValueIcon1.overrideSprite = ResourceManager.Instance
                .LoadSprite("ui/common", Data.Items[5].icon);
            }
            else if (_view.TabSelected.name == "Tab2")
            {
                Type2.SetActive(true);
                Score.text = _user.value.GetValueOrDefault() + string.Empty;
                // win_rate is stored in hundredths of a percent. For example, 7500 / 100 prints as
                // "75.00%".
                Rate.text = ((_user.win_rate / 100f)).Value.ToString("f2") + "%";
                ValueIcon1.overrideSprite = ResourceManager.Instance
                .LoadSprite("ui/common", Data.Items[4].icon);
            }
        }

        private bool _isSelf;
        //排名
        private int _no;

        /// <summary>
        /// 自己的数据
        /// </summary>
        public void InitSelf(int no)
        {
            // Builds a record for the local player from the user model, the saved fight setting
            // and the season info, then draws it like any other row. The record's value is the
            // ticket count on Tab1 and the season score on Tab2.
            gameObject.SetActive(true);
            _isSelf = true;
            if (_view == null)
            {
                var p = PresenterMgr.Instance.GetPresenter<SeasonRankingPresent>("seasonranking");
                _view = p.GetView("seasonranking") as SeasonRankingView;
            }

            UserPresent up = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = up.GetModel();

            PrefabPresent pp = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            PrefabModel pm = pp.GetModel();

            pbFightSetting setting = pm.GetFightSetting();

            _user = new pbFightSeasonUser();
            _user.lv = um.userInfo.lv;
            _user.tower_id = setting.tower;
            _user.player_id = setting.hero;
            _user.dice = setting.dice;
            _user.name = um.userInfo.nickname;
            _user.score = _view.Model.FightSeasonInfo.max_score;
            _no = no;
            if (_view.TabSelected.name == "Tab1")
            {
                _user.value = _view.Model.FightSeasonInfo.ticket;
               
            }
            else if (_view.TabSelected.name == "Tab2")
            {
                _user.value = _view.Model.FightSeasonInfo.score;
                int wc = _view.Model.FightSeasonInfo.win_count.GetValueOrDefault();
                int fc = _view.Model.FightSeasonInfo.fight_count.GetValueOrDefault();
                // A player with no fights has the divisor set to 1, so the rate comes out as 0
                // rather than dividing by zero.
                if(fc == 0) fc = 1;
                // For example, 3 wins in 4 fights gives 0.75 × 10000 = 7500, which Init displays
                // as 75.00%.
                _user.win_rate = (int)((wc * 1.0f / fc) * 10000);
            }

            Init();
        }

        /// <summary>
        /// Draws the row for list index idx from the view's Datas. Rank is idx + 1, so index 0
        /// shows as rank 1.
        /// </summary>
        private void ScrollCellIndex(int idx)
        {
            if (_view == null)
            {
                var p = PresenterMgr.Instance.GetPresenter<SeasonRankingPresent>("seasonranking");
                _view = p.GetView("seasonranking") as SeasonRankingView;
            }

            _user = _view.Datas[idx];
            _no = idx + 1;
            Init();
            // Only the last row triggers paging. A request is sent only while fewer pages are
            // loaded than the max_page reported in the first page.
            if (idx == (_view.Datas.Count - 1))
            {
                if (_view.TabSelected.name == "Tab1")
                {
                    int count = _view.Model.PropertyRankingData.Count;
                    var page = _view.Model.PropertyRankingData[0];
                    if (page.max_page.HasValue &&_view.Model.PropertyRankingData.Count < page.max_page.GetValueOrDefault())
                    {
                        _view.Model.RefreshCallBack = _view.OnDragRefresh;
                        // Asks for the page after the last loaded one. With pages 1 to 3 loaded
                        // and max_page 5, it requests page 4. Tab1 uses request type 2 and Tab2
                        // uses type 1. RefreshCallBack is set first so the view can redraw when
                        // the reply arrives.
                        _view.Model.C2S_RankingInfo(2, (_view.Model.PropertyRankingData[count - 1].page.Value + 1));
                    }
                }
                else if (_view.TabSelected.name == "Tab2")
                {
                    int count = _view.Model.ScoreRankingData.Count;
                    var page = _view.Model.ScoreRankingData[0];
                    if (page.max_page.HasValue && _view.Model.ScoreRankingData.Count < page.max_page.GetValueOrDefault())
                    {
                        _view.Model.RefreshCallBack = _view.OnDragRefresh;
                        _view.Model.C2S_RankingInfo(1, (_view.Model.ScoreRankingData[count - 1].page.Value + 1));
                    }
                }
            }
        }

        /// <summary>
        /// Tapping the player's own row makes the view locate it. Any other row opens that user's
        /// profile by id.
        /// </summary>
        public void OnClick()
        {
            if (IsSelf)
            {
                _view.OnLocation();
            }
            else
            {
                FriendPresent present = PresenterMgr.Instance.GetPresenter<FriendPresent>("friend");
                present.OpenUserInformation(_user.id.Value);
            }
        }
    }
}
