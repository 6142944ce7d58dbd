// Jobs: a fight turn, the fight's results, the dungeon series, resuming an unfinished fight (after login, after the
// link drops): each through its screens (the PvP match itself: LobbyTests.MatchStartsAndCancels).
using System.Linq;
using GameServer;
using protobuf;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace ELMEREX.Tests
{
    public class PvpTests
    {
        private static FightModel Fight
        {
            get { return GameBoot.P<FightPresent>("fight").GetModel(); }
        }

        /// <summary>The lobby's Match: bots fill the empty seats, and the fight's screen opens ready.</summary>
        private static RubikBattle MatchFromTheLobby(GameBoot boot)
        {
            boot.Click("Match");
            boot.RunUntil(() => PresenterMgr.Instance.IsViewOpened("fight") && BattleManager.Instance.battleReady, "the matched fight", 30);
            return (RubikBattle)BattleManager.Instance.CurrentBattle;
        }

        /// <summary>Waits for the local player's turn, which the screen shows by the alarm on its player.</summary>
        private static void MyTurn(GameBoot boot)
        {
            boot.RunUntil(() => Fight.FinalRubkCube.game_stage == 6 && Fight.FinalRubkCube.current_act_user_id == boot.User.Id
                && TouchScreen.Find("Player0/Alarm") != null, "my turn", 30);
        }

        [Fact]
        public void TurnUsesPropsRollsChatsAndHandsOver()
        {
            using (ErrorLog log = new ErrorLog())
            using (GameBoot boot = new GameBoot().LogIn("turner", u => u.Props.Add(new pbBagConsumeProp { id = 500001, num = 1 })).InLobby())
            {
                RubikBattle battle = MatchFromTheLobby(boot);
                Assert.Equal(boot.User.Info.nickname, boot.TextOn("Player0/Name"));
                MyTurn(boot);
                // The shield (Prop0) goes on the player's tower at once.
                boot.Click("Prop0/Collider");
                boot.RunUntil(() => boot.TextOn("Player0/Sheild/Num") == "2", "the shield");
                // The attack (Prop2) is selected, and a tap on a face of a cube of the layer the tower faces picks its target.
                boot.Click("Prop2/Collider");
                Cube target = RubikMgr.Instance.RubikInstance.GetLayer(battle.LocalPlayer.TowerToward).GetCube(1);
                boot.Click(target.ShowGO.name + "/face_" + battle.LocalPlayer.TowerToward);
                boot.RunUntil(() => !target.IsNormal, "the knocked cube");
                // With the settings' click solution, the turn prop (Prop3), then a face of layer 0 and a marker of its turns.
                boot.Click("SettingBt");
                boot.Click("Solution2");
                boot.Click("CloseBt");
                boot.Click("Prop3/Collider");
                Cube corner = RubikMgr.Instance.RubikInstance.GetLayer(0).GetCube(0);
                boot.Click(corner.ShowGO.name + "/face_0");
                boot.Click("vfx_rotator01_target");
                boot.RunUntil(() => RubikMgr.Instance.RubikInstance.GetLayer(0).GetCube(0) != corner, "the turned layer");
                Assert.Equal("0", boot.TextOn("Player0/Items/100004/Num"));
                // The quick prop under Content: more time for the turn.
                int end = Fight.FinalRubkCube.user_stage_end_timestamp.Value;
                boot.Click("TimeBt/Button");
                boot.RunUntil(() => Fight.FinalRubkCube.user_stage_end_timestamp > end, "the longer turn");
                boot.Click("RollBt");
                boot.RunUntil(() => Fight.FinalRubkCube.is_roll == 1 && TouchScreen.Find("HandeOverBt") != null, "the roll");
                // Once the player has walked the roll, the skill wants energy, which this fight hasn't given yet.
                boot.RunUntil(() => !battle.LocalPlayer.IsMoving, "the walk");
                boot.Click("SkillBt");
                Assert.Equal(Data.GetLanguageValue("fight_16"), boot.TextOn("Window1(Clone)/Text"));
                boot.Click("ChatBt");
                boot.RunUntil(() => TouchScreen.Find("EmojiP").transform.localScale.x == 1, "the open emoji panel");
                boot.RunFor(0.1);
                boot.Click("EmojiP/1");
                boot.RunUntil(() => TouchScreen.Find("EmojiP") == null, "the emoji sent");
                boot.Click("HandeOverBt");
                boot.RunUntil(() => TouchScreen.Find("Player0/Alarm") == null && TouchScreen.Find("Players/#1/Alarm") != null
                    || TouchScreen.Find("Players/#2/Alarm") != null, "the next player's turn");
                // The others (the server's bots) play their turns, and the screen comes back to this player.
                MyTurn(boot);
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void SurrenderShowsTheResultsAndFightsAgain()
        {
            using (ErrorLog log = new ErrorLog())
            using (GameBoot boot = new GameBoot())
            {
                // A rival waits for a match; offline, it is loaded as soon as its fight starts.
                User rival = boot.ServerUser("rival");
                lock (boot.Server.Sync)
                    Arena.Of(boot.Server).Matching[rival] = new pbMatchType { type = 2, sub_type = 1 };
                boot.LogIn("loser", u => { u.Info.exp = 90; u.Tasks.ForEach(t => t.value = 0); }).InLobby();
                boot.Click("Match");
                boot.RunUntil(() => { lock (boot.Server.Sync) return Arena.Of(boot.Server).FightOf.ContainsKey(rival); }, "the rival's fight");
                lock (boot.Server.Sync)
                    Arena.Of(boot.Server).FightOf[rival].Roles.Single(r => r.User == rival).Percent = 100;
                boot.RunUntil(() => PresenterMgr.Instance.IsViewOpened("fight") && BattleManager.Instance.battleReady, "the matched fight", 30);
                boot.Click("SettingBt");
                boot.Click("SurrenderBt");
                // The rival leaves too, which ends the fight.
                boot.RunUntil(() => BattleManager.Instance.CurrentBattle.LocalPlayer.RoleData.hp == 0, "the surrender");
                lock (boot.Server.Sync)
                {
                    GameServer.Fight fight = Arena.Of(boot.Server).FightOf[rival];
                    fight.Act(fight.Roles.Single(r => r.User == rival), new pbFightCmd { act = GameServer.Fight.ActSurrender });
                }
                // The mission that the fight moved on shows its progress for a moment as the results open.
                Assert.Equal("1/1", boot.TextOn("clone(Clone)/Progress/Value"));
                // Ranks: the bot, the rival, then the player who gave up first; the rewards, and the exp on its row.
                boot.RunUntil(() => TouchScreen.Find("FihgtBt") != null, "the results", 30);
                Assert.Equal(new[] { "Robot3", rival.Info.nickname, boot.User.Info.nickname },
                    Enumerable.Range(0, 3).Select(i => boot.TextOn("finish/Players/#" + i + "/Name")));
                Assert.Equal("+20", boot.TextOn(boot.User.Id + "/Exp"));
                Assert.Equal(new[] { "+10", "+20" }, new[] { boot.TextOn("Rewards/#0/Num"), boot.TextOn("Rewards/#1/Num") });
                // The mission popup takes its bars with it as it closes.
                BaseView update = GameBoot.P<MissionPresent>("mission").GetView("missionupdate");
                boot.RunUntil(() => update.IsHide, "the mission popup closed", 30);
                boot.RunFor(0.1);
                Assert.Equal(1, update.root.GetGO("All").transform.childCount);
                // The level the exp made.
                boot.Click("lvup/SureBtn");
                boot.Click(rival.Id + "/FollowBt");
                boot.RunUntil(() => boot.User.Follows.ContainsKey(rival.Id), "the follow");
                // Fight again: back in the lobby, which matches again at once.
                boot.Click("FihgtBt");
                boot.RunUntil(() => PresenterMgr.Instance.IsViewOpened("main") && TouchScreen.Find("CancelBt") != null, "the lobby matching again");
                boot.Click("CancelBt");
                Assert.Equal("Lv.2", boot.TextOn("RoleBtn/Lv"));
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void RoomFightsResultsQuitBackToTheRoom()
        {
            using (ErrorLog log = new ErrorLog())
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            {
                // A dungeon opened meanwhile (7002) keeps no button of the room's results away.
                lock (boot.Server.Sync)
                {
                    boot.User.Dungeons.Add(new pbDungeon { id = 10000, status = 0 });
                    FightHandlers.PushDungeons(boot.User.Session, boot.User);
                }
                boot.Click("Room");
                boot.Click("StartGame");
                boot.RunUntil(() => PresenterMgr.Instance.IsViewOpened("fight") && BattleManager.Instance.battleReady, "the room's fight", 30);
                boot.Click("SettingBt");
                boot.Click("SurrenderBt");
                boot.RunUntil(() => TouchScreen.Find("QuitBt") != null, "the results", 30);
                Assert.Null(TouchScreen.Find("FihgtBt"));
                boot.Click("QuitBt");
                boot.RunUntil(() => PresenterMgr.Instance.IsViewOpened("room") && TouchScreen.Find("StartGame") != null, "the room again");
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void UnfinishedDungeonIsFoughtAndQuitToTheLobby()
        {
            using (ErrorLog log = new ErrorLog())
            using (GameBoot boot = new GameBoot().LogIn("diver", u => u.Dungeons.Add(new pbDungeon { id = 10000, status = 0 })))
            {
                boot.RunUntil(() => SceneManager.GetActiveScene().name == "Transition", "the transition scene");
                Assert.Equal(GameMode.Dungeon, SceneTransition.Mode);
                boot.RunUntil(() => PresenterMgr.Instance.IsViewOpened("fight") && BattleManager.Instance.battleReady, "the dungeon fight", 30);
                Assert.Equal(BattleType.Dungeon, BattleManager.battleType);
                Assert.Equal(boot.User.Info.nickname, boot.TextOn("Players/#0/Name"));
                // The dungeon's bot gives up, which ends the fight; with no dungeon left the results offer the way out.
                MyTurn(boot);
                lock (boot.Server.Sync)
                {
                    GameServer.Fight fight = Arena.Of(boot.Server).FightOf[boot.User];
                    fight.Act(fight.Roles.Single(r => r.IsBot), new pbFightCmd { act = GameServer.Fight.ActSurrender });
                }
                Assert.Equal(boot.User.Info.nickname, boot.TextOn("finish/Players/#0/Name"));
                boot.Click("QuitBt");
                boot.InLobby();
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void UnfinishedFightIsRejoinedFromTheLoginDialog()
        {
            using (ErrorLog log = new ErrorLog())
            using (GameBoot boot = new GameBoot())
            {
                User user = boot.ServerUser("returner", u => u.Guides.Add(10001));
                lock (boot.Server.Sync)
                    GameServer.Fight.Start(boot.Server, new[] { user }, 2, null, 2);
                boot.LogIn("returner").InLobby();
                Assert.Equal(Data.GetLanguageValue("login_tips_1"), boot.TextOn("DialogText"));
                boot.Click("DialogConfirmBt2");
                boot.RunUntil(() => PresenterMgr.Instance.IsViewOpened("fight") && TouchScreen.Find("Players/#2/Name") != null, "the rejoined fight", 30);
                Assert.Equal(user.Info.nickname, boot.TextOn("Players/#0/Name"));
                Assert.Equal(3, Fight.RubikCube.role_list.Count);
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void FightIsResumedAfterTheGameLinkDrops()
        {
            using (ErrorLog log = new ErrorLog())
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            {
                RubikBattle battle = MatchFromTheLobby(boot);
                pbRubikCube before = Fight.FinalRubkCube;
                lock (boot.Server.Sync)
                    boot.User.Session.Close();
                boot.RunUntil(() => Fight.FinalRubkCube != before && GameBoot.GameLinkUp, "the fight's full data after the reconnect", 20);
                Assert.Same(battle, BattleManager.Instance.CurrentBattle);
                Assert.Equal(boot.User.Info.nickname, boot.TextOn("Players/#0/Name"));
                Assert.DoesNotContain("Exception", log.Text);
            }
        }
    }
}
