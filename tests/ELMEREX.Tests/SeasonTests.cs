// Jobs: season info, ranking, rewards and shop.
using System.Collections.Generic;
using protobuf;
using Xunit;

namespace ELMEREX.Tests
{
    public class SeasonTests
    {
        [Fact]
        public void SeasonInfoRankingAndRewardsArrive()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                SeasonModel season = GameBoot.P<SeasonPresent>("season").GetModel();
                season.C2S_FightSeasonInit();
                season.C2S_RankingInfo(1, 1);
                boot.RunUntil(() => season.FightSeasonInfo != null && season.DayReward != null && season.ScoreRankingData.Count > 0, "the season data");
                Assert.Equal(2, season.FightSeasonInfo.stage);
                Assert.Equal(boot.User.Id, season.ScoreRankingData[0].user_list[0].id);
                Assert.Equal(1, season.DayReward.is_reward);
                Assert.NotEmpty(season.DayReward.rewards);

                PresenterMgr.Instance.OpenView("seasonreward");
                season.C2S_SeasonReward(1);
                season.C2S_GetDailyReward();
                boot.RunUntil(() => season.FightSeasonInfo.recv_list.Contains(1), "the season rewards");
                Assert.Equal(season.DayReward.rewards[0].value.ToString(), boot.TextOn("Reward/List/" + season.DayReward.rewards[0].key + "/Num"));
            }
        }

        [Fact]
        public void SeasonShopOpensAndSellsForTickets()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                SeasonShopModel shop = PresenterMgr.Instance.GetPresenter("seasonshop").GetModel<SeasonShopModel>();
                shop.C2S_FightShopInfo();
                boot.RunUntil(() => shop.ShopData != null, "the shop list");
                Assert.True(GameBoot.ViewMade("seasonshop", "seasonshop"));
                int tickets = boot.User.Season.ticket.Value;
                int goods = shop.ShopData.goods_list[0].id.Value;
                shop.C2S_FightShopBuy(new pbFightShopBuy { id = goods });
                Assert.Equal(Data.Fight_shops[goods].item[1].ToString(), boot.TextOn("Reward/List/" + Data.Fight_shops[goods].item[0] + "/Num"));
                Assert.Equal(tickets - Data.Fight_shops[goods].price[1], boot.User.Season.ticket);
            }
        }
    }
}
