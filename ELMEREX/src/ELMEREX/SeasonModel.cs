/*
 * Keeps the client's season state in step with the game server. Each C2S_ method writes a request
 * through GameNetManager, and RegistNetMessage binds the response ids to the S2C_ handlers by
 * name. A season init response either stores the first snapshot or merges into the one already
 * held. It then restarts a countdown that re-requests the init when the countdown reaches zero,
 * and it always asks for the daily reward next. Ranking pages are cached per list and per page,
 * and reward claims update the received list and refresh the related views through PresenterMgr
 * lookups.
 */
using protobuf;
using System;
using System.Collections.Generic;
using System.IO;
using TinyNet;

namespace ELMEREX
{
    public class SeasonModel : IModel
    {
        #region Message_ID
        // 战令赛季初始化
        private const int FightSeasonInit = 2520;
        // 排行榜信息
        private const int RankingInfo = 2521;
        // 领取赛季奖励
        private const int SeasonReward = 2522;
        // 每日奖励初始化
        private const int SeasonDailyRewardInit = 2524;
        // 领取每日奖励
        private const int GetDailyReward = 2525;
        #endregion

        private Presenter m_presenter;
        public Presenter presenter
        {
            get
            {
                return m_presenter;
            }
            set
            {
                m_presenter = value;
            }
        }

        /// <summary>
        /// 战令数据
        /// </summary>
        public pbFightSeasonInfo FightSeasonInfo;

        /// <summary>
        /// Deep copy of the first season info received. Later merges update only FightSeasonInfo,
        /// and nothing in this class reassigns this copy.
        /// </summary>
        public pbFightSeasonInfo LastSeasonInfo;

        /// <summary>
        /// One-shot callback: S2C_RankingInfo calls it on the next ranking response of any type and
        /// then sets it to null.
        /// </summary>
        public Action RefreshCallBack;

        /// <summary>
        /// 积分排行数据
        /// </summary>
        public List<pbFightSeasonRank> ScoreRankingData = new List<pbFightSeasonRank>();

        /// <summary>
        /// Called with the response's type on every ranking response and kept afterwards. Type 1
        /// fills the score list, type 2 fills the property list, and a missing type is passed as 0.
        /// </summary>
        public Action<int> RankingDataCB;

        /// <summary>
        /// 利润排行数据
        /// </summary>
        public List<pbFightSeasonRank> PropertyRankingData = new List<pbFightSeasonRank>();

        /// <summary>
        /// 每日奖励
        /// </summary>
        public pbSeasonDailyReward DayReward;

        public string Name
        {
            get
            {
                return "season";
            }
        }

        public void Clear()
        {

        }

        public void Init()
        {
        }

        /// <summary>
        /// Empties both ranking caches but keeps the list objects, so S2C_RankingInfo can go on
        /// filling them.
        /// </summary>
        public void ClearRankingData()
        {
            if (ScoreRankingData != null)
            {
                ScoreRankingData.Clear();
            }
            if (PropertyRankingData != null)
            {
                PropertyRankingData.Clear();
            }
        }

        /// <summary>
        /// The handler names are plain strings, so renaming an S2C_ method breaks its binding
        /// without a compile error, even for the private handlers.
        /// </summary>
        public void RegistNetMessage()
        {
            NetMessageManager.registMessage(FightSeasonInit, "S2C_FightSeasonInit", this);
            NetMessageManager.registMessage(RankingInfo, "S2C_RankingInfo", this);
            NetMessageManager.registMessage(SeasonReward, "S2C_SeasonReward", this);
            NetMessageManager.registMessage(SeasonDailyRewardInit, "S2C_DailyRewardInit", this);
            NetMessageManager.registMessage(GetDailyReward, "S2C_GetDailyReward", this);
        }

        public void SendNetMsg(short msgid)
        {
        }

        public void PreViewData(string[] param)
        {

        }

        #region 战令赛季初始化 

        /// <summary>
        /// The request has no body; only the message id is written between BeginSend and EndSend.
        /// </summary>
        public void C2S_FightSeasonInit()
        {
            BinaryWriter writer = GameNetManager.BeginSend(FightSeasonInit, ClientType.Game, PackageType.RC4);
            GameNetManager.EndSend(ClientType.Game, true);
        }

        /// <summary>
        /// The first response is stored as-is and deep-cloned into LastSeasonInfo. Later responses
        /// are merged into the held object by Util.IncUpdateData, and then the season view and the
        /// shop's ticket display are refreshed when GetView returns them.
        /// </summary>
        public void S2C_FightSeasonInit(pbFightSeasonInfo fsi)
        {
            if (FightSeasonInfo == null)
            {
                FightSeasonInfo = fsi;
                LastSeasonInfo = ProtoBuf.Serializer.DeepClone(fsi);
            }
            else
            {
                Util.IncUpdateData<pbFightSeasonInfo>(FightSeasonInfo, fsi);
                SeasonPresent sp = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season");
                SeasonView psv = sp.GetView("season") as SeasonView;
                if (psv != null)
                {
                    psv.Refresh();
                }

                SeasonShopPresent ssp = PresenterMgr.Instance.GetPresenter<SeasonShopPresent>("seasonshop");
                SeasonShopView ssv = ssp.GetView("seasonshop") as SeasonShopView;
                if (ssv != null)
                {
                    ssv.UpdateTickets();
                }
            }
            // A positive remaining time is raised by five, so a server value of 60 becomes 65 and
            // Timer's refetch fires five ticks after the stated time. A null or zero value is left
            // unchanged.
            if (FightSeasonInfo.left_time != null && FightSeasonInfo.left_time > 0)
            {
                FightSeasonInfo.left_time = FightSeasonInfo.left_time + 5;
            }
            // The "STimer" item is removed and then fetched again by name before Timer is
            // registered on it with a 1.0f argument, so each init works on a freshly fetched item.
            TimeManager.Instance.RemoveTimer("STimer");
            TimerItem ti = TimeManager.Instance.GetTimer("STimer");
            ti.RegistCallBack(1.0f, 0, Timer, null, true);
            // SeasonInfoChange is broadcast only when this response carries the ticket field, as
            // shown by protobuf-net's ticketSpecified flag. The message carries the raw response,
            // not the merged object.
            if (fsi.ticketSpecified)
            {
                MessageCenter.SendMessage("SeasonInfoChange", new KeyValuesUpdate(string.Empty, fsi));
            }

            // Every season init response, whether first or merged, is followed by a daily reward
            // request.
            C2S_DailyRewardInit();
        }

        /// <summary>
        /// isPos is read before the decrement, so only the tick that moves left_time from positive
        /// to zero re-requests the init. For example, 1 becomes 0 and sends the request, while 0
        /// becomes -1, is clamped back to 0 and sends nothing. A null left_time stays null and
        /// never triggers a request.
        /// </summary>
        private void Timer(object o = null)
        {
            bool isPos = FightSeasonInfo.left_time > 0;
            FightSeasonInfo.left_time--;
            if (FightSeasonInfo.left_time < 0)
            {
                FightSeasonInfo.left_time = 0;
            }

            if (isPos && FightSeasonInfo.left_time == 0)
            {
                C2S_FightSeasonInit();
            }
        }

        public void RewardTimer(object o)
        {
            // Remaining seconds are next_time minus the server timestamp, with a missing next_time
            // counted as 0. For example, next_time 1000 at server time 1003 gives -3, which is
            // clamped to 0.
            int left = DayReward.next_time.GetValueOrDefault() - TimeManager.Instance.ServerTimeStamp;
            // Zero or less triggers the refetch, so a late tick that steps past zero still stops
            // the timer.
            if (left <= 0)
            {
                left = 0;
                C2S_DailyRewardInit();
                TimeManager.Instance.RemoveTimer("SRewardTimer");
            }
            // The view is updated on every tick, including the final one that reports 0.
            SeasonView sv = presenter.GetView("season") as SeasonView;
            if (sv != null)
            {
                sv.UpdateRewardTimer(left);
            }
        }

        #endregion

        #region 排行榜信息 

        /// <summary>
        /// The body is a pbFightSeasonRank carrying only the list type and page. It must be
        /// serialized into writer.BaseStream after BeginSend and before EndSend.
        /// </summary>
        public void C2S_RankingInfo(int type, int page)
        {
            pbFightSeasonRank fsr = new pbFightSeasonRank();
            fsr.type = type;
            fsr.page = page;

            BinaryWriter writer = GameNetManager.BeginSend(RankingInfo, ClientType.Game, PackageType.RC4);
            ProtoBuf.Serializer.Serialize(writer.BaseStream, fsr);
            GameNetManager.EndSend(ClientType.Game, true);
        }

        /// <summary>
        /// Type 1 pages go to ScoreRankingData and type 2 pages to PropertyRankingData, with one
        /// entry per page. A page already cached is removed and the new one appended, so list order
        /// follows arrival order, not page number. Any other type caches nothing but still fires
        /// the callbacks.
        /// </summary>
        private void S2C_RankingInfo(pbFightSeasonRank info)
        {
            if (info.type == 1)
            {
                pbFightSeasonRank pfr = ScoreRankingData.Find(s=>s.page == info.page);

                if (pfr == null)
                {
                    ScoreRankingData.Add(info);
                }
                else
                {
                    ScoreRankingData.Remove(pfr);
                    ScoreRankingData.Add(info);
                }
            }
            else if (info.type == 2)
            {
                pbFightSeasonRank pfr = PropertyRankingData.Find(s => s.page == info.page);

                if (pfr == null)
                {
                    PropertyRankingData.Add(info);
                }
                else
                {
                    PropertyRankingData.Remove(pfr);
                    PropertyRankingData.Add(info);
                }
            }

            if (RefreshCallBack != null)
            {
                RefreshCallBack();
                RefreshCallBack = null;
            }

            if (RankingDataCB != null)
            {
                RankingDataCB(info.type.GetValueOrDefault());
            }
        }

        #endregion

        #region 领取赛季奖励 

        /// <summary>
        /// Sends the id of the season reward to claim; S2C_SeasonReward records the claim when the
        /// response arrives.
        /// </summary>
        public void C2S_SeasonReward(int id)
        {
            pbFightSeasonGetReward fsgr = new pbFightSeasonGetReward();
            fsgr.id = id;

            BinaryWriter writer = GameNetManager.BeginSend(SeasonReward, ClientType.Game, PackageType.RC4);
            ProtoBuf.Serializer.Serialize(writer.BaseStream, fsgr);
            GameNetManager.EndSend(ClientType.Game, true);
        }

        /// <summary>
        /// Adds the claimed id to recv_list, refreshes the reward view with that id, and updates
        /// the main view's tips when that view is returned.
        /// </summary>
        private void S2C_SeasonReward(pbFightSeasonGetReward id)
        {
            FightSeasonInfo.recv_list.Add(id.id.Value);

            SeasonRewardPresent spp = PresenterMgr.Instance.GetPresenter<SeasonRewardPresent>("seasonreward");
            SeasonRewardView srw = spp.GetView("seasonreward") as SeasonRewardView;
            srw.Refresh(id.id.GetValueOrDefault());

            MainPresent mp = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
            MainView mw = mp.GetView("main") as MainView;
            if (mw != null)
            {
                mw.UpdateTips();
            }
        }

        #endregion

        #region 每日奖励


        /// <summary>
        /// Called after each season init response and from RewardTimer once the daily countdown
        /// reaches zero. Like the init request, it has no body.
        /// </summary>
        private void C2S_DailyRewardInit()
        {
            BinaryWriter writer = GameNetManager.BeginSend(SeasonDailyRewardInit, ClientType.Game, PackageType.RC4);
            GameNetManager.EndSend(ClientType.Game, true);
        }

        /// <summary>
        /// Replaces DayReward as a whole, unlike the merge used for season info, then refreshes the
        /// season view if it is returned.
        /// </summary>
        private void S2C_DailyRewardInit(pbSeasonDailyReward reward)
        {
            DayReward = reward;

            SeasonPresent sp = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season");
            SeasonView psv = sp.GetView("season") as SeasonView;
            if (psv != null)
            {
                psv.Refresh();
            }
        }

        public void C2S_GetDailyReward()
        {
            BinaryWriter writer = GameNetManager.BeginSend(GetDailyReward, ClientType.Game, PackageType.RC4);
            GameNetManager.EndSend(ClientType.Game, true);
        }

        /// <summary>
        /// The rewards shown are built from DayReward as set by the last daily init, not from this
        /// response. Each key becomes an item id and each value that item's count. With no rewards,
        /// no popup appears.
        /// </summary>
        private void S2C_GetDailyReward(object o = null)
        {
            NoticePresent np = PresenterMgr.Instance.GetPresenter<NoticePresent>("notice");

            List<pbRewardItem> items = new List<pbRewardItem>();
            for (int i = 0; i < DayReward.rewards.Count; i++)
            {
                pbRewardItem rewardItem = new pbRewardItem();
                rewardItem.base_id = DayReward.rewards[i].key;
                rewardItem.num = DayReward.rewards[i].value;
                items.Add(rewardItem);
            }
            if (items.Count > 0)
            {
                np.ShowGetRewardView(items);
            }
           
        }
        #endregion
    }
}
