// Jobs: mail; missions.
using System.Linq;
using protobuf;
using UnityEngine.EventSystems;
using Xunit;

namespace ELMEREX.Tests
{
    public class MailMissionTests
    {
        [Fact]
        public void MailIsReadClaimedAndDeleted()
        {
            // ErrorLog gathers the log so the end of the test can check that no exception was
            // logged.
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            using (ErrorLog log = new ErrorLog())
            {
                boot.Click("main02_Modular/mail");
                // First throws unless the starting mails hold one with more than one reward item.
                pbMail gift = boot.User.Mails.First(m => m.item_list.Count > 1);
                boot.Click("mail_list/" + gift.id);
                Assert.Equal(gift.content, boot.TextOn("content/Letter/Body/Text"));
                // Opening the mail is expected to mark it read, shown by read_status reaching 2.
                boot.RunUntil(() => gift.read_status == 2, "the read mail");
                boot.Click("content/get");
                foreach (pbRewardItem item in gift.item_list)
                {
                    // Each reward appears twice, in the Reward/List popup and in the mail's
                    // reward_list, both rows named by base_id.
                    Assert.Equal(item.num.ToString(), boot.TextOn("Reward/List/" + item.base_id + "/Num"));
                    Assert.Equal(item.num.ToString(), boot.TextOn("reward_list/" + item.base_id + "/Num"));
                }
                // Gold is expected to be 1000 plus the first reward's count, so a first reward of
                // 250 gives "1250".
                Assert.Equal((1000 + gift.item_list[0].num).ToString(), boot.TextOn("popmenu/Gold"));
                boot.Click("notice/Close");
                boot.Click("content/delete");
                boot.RunUntil(() => TouchScreen.Find("mail_list/" + gift.id) == null, "the deleted mail");

                // Claim all takes the tickets' mail; delete read then takes it away, and the unread welcome stays.
                boot.Click("get");
                // Claim all shows reward 5 with a count of "5".
                Assert.Equal("5", boot.TextOn("Reward/List/5/Num"));
                boot.Click("notice/Close");
                boot.Click("delete");
                // Only the unread welcome mail is expected to remain in the user's mails.
                boot.RunUntil(() => boot.User.Mails.Count == 1, "the read mails deleted");
                // Rows are named by position, so a missing #2 row shows that the list was rebuilt
                // after the deletion.
                boot.RunUntil(() => TouchScreen.Find("mail_list/#2") == null, "the deleted rows");
                Assert.Equal("Welcome", boot.TextOn("mail_list/#0/Title"));
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void MissionRewardIsClaimed()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            using (ErrorLog log = new ErrorLog())
            {
                boot.Click("smallChest");
                // Mission rows are named by the task id, and the first task is the one claimed.
                string id = boot.User.Tasks[0].id.ToString();
                Assert.Equal("1/1", boot.TextOn(id + "/Progress/Value"));
                // The refresh time must be a two-digit hour from 01 to 24.
                Assert.Matches(@"^Refreshes in (0[1-9]|1\d|2[0-4]) h$", boot.TextOn("refresh/Text"));
                // The claim button bears the mission's id.
                boot.Click(id + "/" + id);
                boot.RunUntil(() => TouchScreen.Find(id + "/Claimed") != null, "the claimed mission");
                // A claimed task has state 1.
                Assert.Equal(1, boot.User.Tasks[0].state);
                Assert.Equal("100", boot.TextOn("popmenu/Diamond"));
                boot.Click("mission/CloseBtn");
                boot.InLobby();
                Assert.DoesNotContain("Exception", log.Text);
            }
        }
    }
}
