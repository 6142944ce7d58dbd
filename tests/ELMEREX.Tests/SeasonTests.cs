// Jobs: season info and daily reward, intro, ranking, shop, rewards window, ranked match.
using System.Collections.Generic;
using protobuf;
using UnityEngine.EventSystems;
using Xunit;

namespace ELMEREX.Tests
{
    /// <summary>
    /// Drives the season screens of one logged-in lobby, using the 21 rival server users seeded
    /// first as the field the ranking is checked against. A running ticket count follows the
    /// screens: it starts from the user's own tickets, grows by the daily reward and shrinks by the
    /// shop price. The season screen is checked against that count when it opens and again at the
    /// end. The run ends by listening for MatchStatChange, pressing FightBt and waiting for the
    /// first update.
    /// </summary>
    public class SeasonTests
    {
        [Fact]
        public void SeasonScreensFromTheLobby()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            using (ErrorLog log = new ErrorLog())
            {
                // 21 players hold more tickets: the ticket ranking has a second page.
                for (int i = 0; i < 21; i++)
                    boot.ServerUser("rival" + i, u => u.Season.ticket = 100 + i);
                // This baseline is what the season screen must show on opening; every later ticket
                // check derives from it.
                int tickets = boot.User.Season.ticket.Value;
                boot.Click("Season");
                Assert.Equal(tickets.ToString(), boot.TextOn("season/Tickets/Num"));
                Assert.Equal("Season time: 1/1 00:00 to 12/31 00:00", boot.TextOn("season/Time"));
                // The reward is read from the model before ClaimBt, so the pop-up's Num for that
                // reward key is compared with the value the model held.
                pbKv daily = GameBoot.P<SeasonPresent>("season").GetModel().DayReward.rewards[0];
                boot.Click("ClaimBt");
                Assert.Equal(daily.value.ToString(), boot.TextOn("Reward/List/" + daily.key + "/Num"));
                tickets += daily.value.Value;
                boot.Click("notice/Close");

                boot.Click("Introduction");
                boot.Click("seasonintro/CloseBt");
                boot.Click("Ranking");
                // The rivals hold 100 to 120 tickets and the user ranks below all of them, at 22;
                // rows are zero-based, so row #20 is rank 21, the rival with 100 + 0 tickets.
                Assert.Equal("22", boot.TextOn("seasonranking/Me/No"));
                Assert.Equal("21", boot.TextOn("Content/#20/No"));
                Assert.Equal("100", boot.TextOn("Content/#20/Type1/Gold"));
                boot.Click("Tab2");
                Assert.Equal("0", boot.TextOn("Content/#0/Type2/Score"));
                boot.Click("seasonranking/CloseBt");

                boot.Click("Shop");
                boot.Click("BuyBt");
                boot.Click("DialogConfirmBt2");
                Assert.Equal(Data.Fight_shops[1].item[1].ToString(), boot.TextOn("Reward/List/" + Data.Fight_shops[1].item[0] + "/Num"));
                boot.Click("notice/Close");
                // Fight_shops[1].price[1] is the ticket cost deducted by this purchase, and
                // item[0] and item[1] are the reward key and count checked just above.
                tickets -= Data.Fight_shops[1].price[1];
                // The shop's label is polled rather than read at once, since it may show the new
                // count only after the purchase is answered.
                boot.RunUntil(() => boot.TextOn("seasonshop/Tickets/Num") == tickets.ToString(), "the tickets left");
                boot.Click("seasonshop/CloseBt");

                boot.Click("season/CloseBt");
                boot.Click("bigChest");
                boot.Click("seasonreward/CloseBt");
                // Expected here: baseline + daily value - shop price.
                Assert.Equal(tickets.ToString(), boot.TextOn("season/Tickets/Num"));
                Assert.DoesNotContain("Exception", log.Text);

                // The match screen is not written: the test stops where the ranked match starts.
                List<KeyValuesUpdate> match = GameBoot.Listen("MatchStatChange");
                boot.Click("FightBt");
                boot.RunUntil(() => match.Count > 0, "the ranked match");
                Assert.Equal("Start", match[0].Key);
            }
        }
    }
}
