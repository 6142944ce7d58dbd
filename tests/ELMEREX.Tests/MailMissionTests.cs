// Jobs: mail; missions.
using System.Collections.Generic;
using System.Linq;
using protobuf;
using Xunit;

namespace ELMEREX.Tests
{
    public class MailMissionTests
    {
        [Fact]
        public void MailIsReadClaimedAndDeleted()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                MailModel mail = GameBoot.M<MailModel>("mail");
                Assert.Equal(boot.User.Mails.Count, mail.mails.Count);
                int count = mail.mails.Count;
                PresenterMgr.Instance.OpenView("mail");
                pbMail gift = mail.mails.First(m => m.item_list.Any(i => i.base_id == 2));
                int won = gift.item_list.First(i => i.base_id == 2).num.Value;
                ulong gold = GameBoot.P<UserPresent>("user").GetModel().userInfo.gold.Value;
                mail.SendEmailRead(gift.id.Value);
                mail.SendEmailReward(gift.id.Value);
                Assert.Equal(won.ToString(), boot.TextOn("Reward/List/2/Num"));
                boot.RunUntil(() => gift.recv_status == 2, "the claimed mail");
                Assert.Equal(2, gift.read_status);
                Assert.Equal(gold + (ulong)won, GameBoot.P<UserPresent>("user").GetModel().userInfo.gold.Value);
                mail.SendEmailDelete(gift.id.Value);
                boot.RunUntil(() => mail.mails.Count == count - 1, "the deleted mail");
            }
        }

        [Fact]
        public void MissionListAndRewardClaim()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                List<KeyValuesUpdate> lists = GameBoot.Listen("TaskInit"), rewards = GameBoot.Listen("MissionReward");
                MissionModel mission = GameBoot.M<MissionModel>("mission");
                mission.C2S_TaskList();
                boot.RunUntil(() => lists.Count > 0, "the mission list");
                pbTask task = mission.MissionList.task_list[0];
                Assert.Equal(0, task.state);
                mission.C2S_TaskReward(task.id.Value);
                boot.RunUntil(() => rewards.Count > 0, "the mission reward");
                Assert.Equal(task.id, ((pbTaskReward)rewards[0].Values).task_id);
                Assert.Equal(1, mission.MissionList.task_list.First(t => t.id == task.id).state);
            }
        }
    }
}
