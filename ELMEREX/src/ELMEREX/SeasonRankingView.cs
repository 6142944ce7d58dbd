/*
 * Season ranking screen with two tabs, each backed by a list of pages in SeasonModel. A tab's
 * pages are requested from the server only when its list is empty, and the ack callback rebuilds
 * the view. InitRanking sorts the pages by page number, flattens their users into Datas and drives
 * the scroll view from Datas. It also fills the "Me" row from any page that reports a rank for the
 * player. OnLocation scrolls to the player's own row, and OnDragRefresh re-flattens the data
 * without resetting the scroll.
 */
using DG.Tweening;
using protobuf;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
    public class SeasonRankingView : BaseView
    {
        /// <summary>
        /// The users of all pages, flattened in page order. The index in this list matches the
        /// scroll cell index. It is rebuilt by InitRanking and OnDragRefresh.
        /// </summary>
        public List<pbFightSeasonUser> Datas = new List<pbFightSeasonUser>();
        Presenter _present;
        SeasonRankingRoot _root;
        RadionButton _tabSelected;
        SeasonModel _model;
        public RadionButton TabSelected { get { return _tabSelected; } }
        public SeasonModel Model { get { return _model; } }

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            _root = root as SeasonRankingRoot;
            var result = base.Init(name, pre, root);
            _present = pre;
            this.InitOnce();
            return result;
        }

        private void InitOnce()
        {
            this.ViewOpenEvent += OnViewOpen;
            this.ViewCloseEvent += OnViewClose;
            RigisterButtonObjectEvent(_root.objs[0], OnClose);
        }

        private void OnViewOpen(BaseView v)
        {
            for (int i = 0; i < _root.Tabs.Length; i++)
            {
                // The callback is assigned rather than added, so reopening does not stack
                // handlers.
                _root.Tabs[i].OnClickAction = OnTabChange;
            }
            Init();
        }

        private void OnClose(GameObject go)
        {
            this.Close();
            // The scroll cells are cleared after closing, so the next open starts empty.
            _root.ScrollView.ClearCells();
        }

        private void OnViewClose(BaseView v)
        {

        }

        /// <summary>
        /// Every open resets to the first tab, hides Tips and the Me row, and then loads that tab's
        /// data.
        /// </summary>
        private void Init()
        {
            SeasonPresent sPresent = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season");
            _model = sPresent.GetModel();
            _root.Group.UnCheckAll();
            _root.Tabs[0].IsOn = true;
            _tabSelected = _root.Tabs[0];
            _root.Tips.gameObject.SetActive(false);
            _root.Me.gameObject.SetActive(false);
            GetSelectedRankingData();
        }

        /// <summary>
        /// Nothing happens when an active item in the scroll content already shows the player.
        /// Otherwise the player's index in Datas is used to scroll there. When the player is not in
        /// Datas, the "season_ranking_tips_2" tip is shown instead.
        /// </summary>
        public void OnLocation()
        {
            UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel userModel = userPresent.GetModel();
            var items = _root.ScrollView.content.GetComponentsInChildren<RankingItem>();
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].gameObject.activeInHierarchy && items[i].User.id == userModel.userInfo.id)
                    return;
            }
            bool isListContains = false;
            for (int i = 0; i < Datas.Count; i++)
            {
                if (Datas[i].id == userModel.userInfo.id)
                {
                    _root.ScrollView.SrollToCell(i, 100000);
                    isListContains = true;
                    break;
                }
            }
            if (!isListContains)
            {
                TipsPresent tips = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam param = new TipsParam();
                param.Key = "season_ranking_tips_2";
                tips.ShowTip(param);
            }

        }

        private void OnTabChange(RadionButton rb)
        {
            // Clicking the tab that is already selected does not reload.
            if (_tabSelected == rb)
                return;
            _tabSelected = rb;
            GetSelectedRankingData();
        }

        private void GetSelectedRankingData()
        {
            // Tabs are identified by GameObject name. "Tab1" uses PropertyRankingData and requests
            // (2, 1); "Tab2" uses ScoreRankingData and requests (1, 1). Any other name does
            // nothing.
            if (_tabSelected.name == "Tab1")
            {
                if (_model.PropertyRankingData.Count == 0)
                {
                    // The callback is subscribed before the request is sent, so the ack can arrive
                    // and be handled.
                    _model.RankingDataCB += OnRangkingDataAck;
                    _model.C2S_RankingInfo(2, 1);
                }
                else
                {
                    InitRanking();
                }
            }
            else if (_tabSelected.name == "Tab2")
            {
                if (_model.ScoreRankingData.Count == 0)
                {
                    _model.RankingDataCB += OnRangkingDataAck;
                    _model.C2S_RankingInfo(1, 1);
                }
                else
                {
                    InitRanking();
                }
            }
        }
        private void OnRangkingDataAck(int type = -1)
        {
            // The handler unsubscribes before rebuilding, so one ack causes one rebuild. The
            // rebuild uses whichever tab is selected when the ack arrives.
            _model.RankingDataCB -= OnRangkingDataAck;
            InitRanking();
        }

        /// <summary>
        /// Orders pages by ascending page number, with a missing page counted as 0.
        /// </summary>
        private int Sort(pbFightSeasonRank a, pbFightSeasonRank b)
        {
            return a.page.GetValueOrDefault().CompareTo(b.page.GetValueOrDefault());
        }
        private void InitRanking()
        {
            SeasonStage stage = (SeasonStage)_model.FightSeasonInfo.stage.GetValueOrDefault();
            // Tips is shown only during the Result stage.
            if (stage == SeasonStage.Result)
            {
                _root.Tips.gameObject.SetActive(true);
            }
            else
            {
                _root.Tips.gameObject.SetActive(false);
            }
            Datas.Clear();
            if (_tabSelected.name == "Tab1")
            {
                // Example: pages [2 with 3 users, 1 with 5 users] sort to [1, 2]. Datas then holds
                // page 1's users at indices 0 to 4 and page 2's users at indices 5 to 7.
                _model.PropertyRankingData.Sort(Sort);
                for (int i = 0; i < _model.PropertyRankingData.Count; i++)
                {
                    pbFightSeasonRank fd = _model.PropertyRankingData[i];
                    for (int j = 0; j < fd.user_list.Count; j++)
                    {
                        Datas.Add(fd.user_list[j]);
                    }
                    // Any page with a nonzero my_rank sets the Me row, and the last such page
                    // wins.
                    if (fd.my_rank.GetValueOrDefault() != 0)
                        _root.Me.InitSelf(fd.my_rank.GetValueOrDefault());
                }

            }
            else if (_tabSelected.name == "Tab2")
            {
                _model.ScoreRankingData.Sort(Sort);
                for (int i = 0; i < _model.ScoreRankingData.Count; i++)
                {
                    pbFightSeasonRank fd = _model.ScoreRankingData[i];
                    for (int j = 0; j < fd.user_list.Count; j++)
                    {
                        Datas.Add(fd.user_list[j]);
                    }
                    if (fd.my_rank.GetValueOrDefault() != 0)
                        _root.Me.InitSelf(fd.my_rank.GetValueOrDefault());
                }
            }
            // When no page activated the Me row, InitSelf receives -1.
            if (!_root.Me.gameObject.activeInHierarchy)
            {
                _root.Me.InitSelf(-1);
            }
            _root.ScrollView.ClearCells();
            _root.ScrollView.totalCount = Datas.Count;
            // Dragging is enabled only when there are more than 6 entries.
            _root.ScrollView.EnableDrag = Datas.Count > 6;
            _root.ScrollView.RefillCells(0);
        }

        /// <summary>
        /// Rebuilds Datas the same way as InitRanking, then calls RefreshCells rather than clearing
        /// and refilling from index 0. Unlike InitRanking, it explicitly activates the Me row and
        /// does not touch Tips or the -1 fallback.
        /// </summary>
        public void OnDragRefresh()
        {
            Datas.Clear();
            if (_tabSelected.name == "Tab1")
            {
                _model.PropertyRankingData.Sort(Sort);
                for (int i = 0; i < _model.PropertyRankingData.Count; i++)
                {
                    pbFightSeasonRank fd = _model.PropertyRankingData[i];
                    for (int j = 0; j < fd.user_list.Count; j++)
                    {
                        Datas.Add(fd.user_list[j]);
                    }
                    if (fd.my_rank.GetValueOrDefault() != 0)
                    {
                        _root.Me.gameObject.SetActive(true);
                        _root.Me.InitSelf(fd.my_rank.GetValueOrDefault());
                    }
                }

            }
            else if (_tabSelected.name == "Tab2")
            {
                _model.ScoreRankingData.Sort(Sort);
                for (int i = 0; i < _model.ScoreRankingData.Count; i++)
                {
                    pbFightSeasonRank fd = _model.ScoreRankingData[i];
                    for (int j = 0; j < fd.user_list.Count; j++)
                    {
                        Datas.Add(fd.user_list[j]);
                    }
                    if (fd.my_rank.GetValueOrDefault() != 0)
                    {
                        _root.Me.gameObject.SetActive(true);
                        _root.Me.InitSelf(fd.my_rank.GetValueOrDefault());
                    }
                }
            }
            _root.ScrollView.totalCount = Datas.Count;
            _root.ScrollView.RefreshCells();
        }
    }
}
