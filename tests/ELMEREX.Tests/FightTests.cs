// Jobs: the dungeon series; resume an unfinished fight; a fight turn; the fight result.
using System.Linq;
using GameServer;
using protobuf;
using UnityEngine.SceneManagement;
using Xunit;

namespace ELMEREX.Tests
{
    public class FightTests
    {
        private static FightModel Fight
        {
            get { return GameBoot.P<FightPresent>("fight").GetModel(); }
        }

        [Fact]
        public void UnfinishedDungeonLeadsToTheDungeonFight()
        {
            using (GameBoot boot = new GameBoot().LogIn("diver", u => u.Dungeons.Add(new pbDungeon { id = 10000, status = 0 })))
            {
                boot.RunUntil(() => SceneManager.GetActiveScene().name == "Transition", "the transition scene");
                Assert.Equal(GameMode.Dungeon, SceneTransition.Mode);
                Assert.False(Fight.IsDungeonFinished());
                // The transition scene starts the dungeon.
                Fight.C2S_StartDungeon(10000);
                boot.RunUntil(() => Fight.RubikCube != null, "the dungeon fight");
                Assert.Equal(BattleType.Dungeon, BattleManager.battleType);
                Assert.Equal(5, Fight.RubikCube.battle_type);
                Assert.Contains(Fight.RubikCube.role_list, r => r.user_id == boot.User.Id);
                BattleOfTheLoadingView(boot);
                Assert.True(FightCmdMgr.Instance.ExecuteCommand(FightCmdDefine.Surrender));
                boot.RunUntil(() => Fight.IsDungeonFinished(), "the finished dungeon");
            }
        }

        /// <summary>The battle that the loading view made as it opened.</summary>
        private static RubikBattle BattleOfTheLoadingView(GameBoot boot)
        {
            boot.RunUntil(() => BattleManager.Instance.CurrentBattle is RubikBattle, "the battle of the loading view");
            return (RubikBattle)BattleManager.Instance.CurrentBattle;
        }

        /// <summary>Starts a practice fight as the practice window does, and waits for its loading view.</summary>
        private static void StartPractice(GameBoot boot)
        {
            BattleManager.battleType = BattleType.Default;
            GameBoot.P<MatchPresent>("match").StartPractice(2);
            boot.RunUntil(() => Fight.RubikCube != null && BattleManager.Instance.CurrentBattle != null, "the practice fight");
        }

        [Fact]
        public void FightIsResumedAfterTheGameLinkDrops()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                StartPractice(boot);
                RubikBattle battle = BattleOfTheLoadingView(boot);
                boot.RunUntil(() => battle.GetState() != "Preload", "the loaded fight");
                pbRubikCube before = Fight.FinalRubkCube;
                lock (boot.Server.Sync)
                    boot.User.Session.Close();
                boot.RunUntil(() => Fight.FinalRubkCube != before && GameBoot.GameLinkUp, "the fight's full data after the reconnect", 20);
                Assert.Equal(1, GameBoot.P<LoginPresent>("login").GetModel().InFightStatus);
                Assert.Same(battle, BattleManager.Instance.CurrentBattle);
                Assert.True(BattleManager.Instance.battleReady);
            }
        }

        [Fact]
        public void UnfinishedFightIsRejoinedAfterLogin()
        {
            using (GameBoot boot = new GameBoot())
            {
                User user = boot.ServerUser("returner", u => u.Guides.Add(10001));
                lock (boot.Server.Sync)
                    GameServer.Fight.Start(boot.Server, new[] { user }, 2, null, 2);
                boot.LogIn("returner");
                Assert.Equal(1, GameBoot.P<LoginPresent>("login").GetModel().InFightStatus);
                // The lobby reports that it has loaded; the queued dialog asks to rejoin.
                GameBoot.P<MainPresent>("main").MainInitFinishCallBack();
                TipsParam dialog = GameBoot.P<TipsPresent>("tips").Param;
                Assert.Equal("login_tips_1", dialog.Key);
                dialog.OnClickAction(0);
                boot.RunUntil(() => Fight.RubikCube != null, "the rejoined fight");
                Assert.Equal(2, Fight.RubikCube.battle_type);
                Assert.Equal(3, Fight.RubikCube.role_list.Count);
            }
        }

        [Fact]
        public void SurrenderEndsTheFightWithResults()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                // The result's analytics read the season info, which the lobby requests as it opens.
                SeasonModel season = GameBoot.P<SeasonPresent>("season").GetModel();
                season.C2S_FightSeasonInit();
                boot.RunUntil(() => season.FightSeasonInfo != null, "the season info");
                StartPractice(boot);
                RubikBattle battle = BattleOfTheLoadingView(boot);
                boot.RunUntil(() => battle.GetState() != "Preload", "the loaded fight");
                Assert.True(FightCmdMgr.Instance.ExecuteCommand(FightCmdDefine.Surrender));
                boot.RunUntil(() => Fight.ResultList != null, "the fight results");
                pbFightResult mine = Fight.ResultList.list.Single(r => r.user_id == boot.User.Id);
                Assert.Equal(Fight.ResultList.list.Count, mine.rank);
                boot.RunUntil(() => GameBoot.ViewMade("finish", "finish"), "the result screen");
            }
        }
    }
}
