// Jobs: a fight turn, the fight's results, the dungeon series, resuming an unfinished fight: each through its screens
// (the PvP match itself: LobbyTests.MatchStartsAndCancels).
using System.Linq;
using protobuf;
using UnityEngine.EventSystems;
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
            using (GameBoot boot = new GameBoot().LogIn("turner", u => u.Props.Add(new pbBagConsumeProp { id = 500001, num = 1 })).InLobby())
            {
                RubikBattle battle = MatchFromTheLobby(boot);
                Assert.Equal(boot.User.Info.nickname, boot.TextOn("Player0/Name"));
                MyTurn(boot);
                // The shield (Prop0) goes on the player's tower at once.
                boot.Click("Prop0/Collider");
                boot.RunUntil(() => boot.TextOn("Player0/Sheild/Num") == "2", "the shield");
                // The attack (Prop2) is selected; a tap on a cube of the layer the tower faces comes through physics, a
                // stand-in here, so the fight's command gets the cube the tap would pick.
                boot.Click("Prop2/Collider");
                Cube target = RubikMgr.Instance.RubikInstance.GetLayer(battle.LocalPlayer.TowerToward).GetCube(1);
                Assert.True(FightCmdMgr.Instance.ExecuteCommand(FightCommandType.Attack, target.ShowGO));
                boot.RunUntil(() => !target.IsNormal, "the knocked cube");
                // The turn prop (Prop3), then the layer a tap would pick: layer 0, clockwise.
                boot.Click("Prop3/Collider");
                Cube corner = RubikMgr.Instance.RubikInstance.GetLayer(0).GetCube(0);
                Assert.True(FightCmdMgr.Instance.ExecuteCommand(FightCmdMgr.AnswerType.Spin, 0, true));
                boot.RunUntil(() => RubikMgr.Instance.RubikInstance.GetLayer(0).GetCube(0) != corner, "the turned layer");
                Assert.Equal("0", boot.TextOn("Player0/Items/100004/Num"));
                // The quick prop under Content: more time for the turn.
                int end = Fight.FinalRubkCube.user_stage_end_timestamp.Value;
                boot.Click("TimeBt/Button");
                boot.RunUntil(() => Fight.FinalRubkCube.user_stage_end_timestamp > end, "the longer turn");
                boot.Click("RollBt");
                boot.RunUntil(() => Fight.FinalRubkCube.is_roll == 1 && TouchScreen.Find("HandeOverBt") != null, "the roll");
                boot.Click("SkillBt");
                boot.Click("ChatBt");
                boot.RunUntil(() => TouchScreen.Find("EmojiP").transform.localScale.x == 1, "the open emoji panel");
                boot.Click("EmojiP/1");
                boot.RunUntil(() => TouchScreen.Find("EmojiP") == null, "the emoji sent");
                boot.Click("HandeOverBt");
                boot.RunUntil(() => TouchScreen.Find("Player0/Alarm") == null && TouchScreen.Find("Players/#1/Alarm") != null
                    || TouchScreen.Find("Players/#2/Alarm") != null, "the next player's turn");
                // The others play their turns (the server's bots), and the screen comes back to this player.
                MyTurn(boot);
            }
        }
    }
}
