// Jobs: the tutorial battle; the dungeon series; resume an unfinished fight; practice; a fight turn; the fight result; watching a fight.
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
        public void NewPlayerGoesIntoTheTutorialFight()
        {
            using (GameBoot boot = new GameBoot().LogIn("newbie", null, false))
            {
                boot.RunUntil(() => GameBoot.ViewMade("battleloading", "battleloading"), "the tutorial's battle loading");
                Assert.Equal(BattleType.Guide, BattleManager.battleType);
                Assert.Equal(Data.GuideInitData.theme_id, Fight.RubikCube.theme_id);
                Assert.Equal(3, Fight.RubikCube.role_list.Count);
            }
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
                MakeBattleAsTheLoadingViewDoes();
                Assert.True(FightCmdMgr.Instance.ExecuteCommand(FightCmdDefine.Surrender));
                boot.RunUntil(() => Fight.IsDungeonFinished(), "the finished dungeon");
            }
        }

        /// <summary>
        /// The loading view's prefab is blank here, so its Init throws before it makes the battle;
        /// this makes it as the view does (its preload makes the players but no cube, as the theme prefabs are blank).
        /// </summary>
        private static RubikBattle MakeBattleAsTheLoadingViewDoes()
        {
            RubikBattle battle = BattleManager.Instance.CreateBattle<RubikBattle>();
            battle.Init();
            return battle;
        }

        /// <summary>Starts a practice fight as the practice window does, and waits for its loading view.</summary>
        private static void StartPractice(GameBoot boot)
        {
            BattleManager.battleType = BattleType.Default;
            GameBoot.P<MatchPresent>("match").StartPractice(2);
            boot.RunUntil(() => Fight.RubikCube != null && GameBoot.ViewMade("battleloading", "battleloading"), "the practice fight");
        }

        [Fact]
        public void FightIsResumedAfterTheGameLinkDrops()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                StartPractice(boot);
                RubikBattle battle = MakeBattleAsTheLoadingViewDoes();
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
        public void PracticeStartsAFightAgainstBots()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                StartPractice(boot);
                Assert.Equal(4, Fight.RubikCube.battle_type);
                Assert.Equal(3, Fight.RubikCube.role_list.Count);
                Assert.Single(Fight.RubikCube.role_list, r => r.user_id == boot.User.Id);
            }
        }

        [Fact]
        public void TurnRollsTheDieAndPassesOn()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                StartPractice(boot);
                MakeBattleAsTheLoadingViewDoes();
                int me = boot.User.Id;
                boot.RunUntil(() => Fight.FinalRubkCube.game_stage == 6 && Fight.FinalRubkCube.current_act_user_id == me, "my turn", 20);
                Assert.True(FightCmdMgr.Instance.ExecuteCommand(FightCmdDefine.UseDice, me));
                boot.RunUntil(() => Fight.FinalRubkCube.is_roll == 1, "the roll");
                Assert.True(FightCmdMgr.Instance.ExecuteCommand(FightCmdDefine.ActEnd));
                boot.RunUntil(() => Fight.FinalRubkCube.current_act_user_id != me, "the next player's turn");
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
                RubikBattle battle = MakeBattleAsTheLoadingViewDoes();
                boot.RunUntil(() => battle.GetState() != "Preload", "the loaded fight");
                Assert.True(FightCmdMgr.Instance.ExecuteCommand(FightCmdDefine.Surrender));
                boot.RunUntil(() => Fight.ResultList != null, "the fight results");
                pbFightResult mine = Fight.ResultList.list.Single(r => r.user_id == boot.User.Id);
                Assert.Equal(Fight.ResultList.list.Count, mine.rank);
                boot.RunUntil(() => GameBoot.ViewMade("finish", "finish"), "the result screen");
            }
        }

        [Fact]
        public void RunningFightIsWatchedFromTheBoard()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                User star = boot.ServerUser("star");
                // The board lists fights past loading; star is offline, so loading ends at its timeout.
                int timeout = GameServer.Fight.LoadingTimeout;
                GameServer.Fight.LoadingTimeout = 100;
                try
                {
                    lock (boot.Server.Sync)
                        GameServer.Fight.Start(boot.Server, new[] { star }, 2, null, 2);
                    boot.RunFor(0.5);
                }
                finally
                {
                    GameServer.Fight.LoadingTimeout = timeout;
                }
                BulletinBoadrdModel board = GameBoot.M<BulletinBoadrdModel>("bulletinboard");
                board.C2S_GetBulletinBoardList();
                boot.RunUntil(() => board.BoardData != null, "the fight board");
                Assert.True(GameBoot.ViewMade("bulletinboard", "bulletinboard"));
                pbFightBoard running = board.BoardData.list.Single();
                Fight.C2S_ObserverFight(running.fight_id.Value, 2);
                boot.RunUntil(() => Fight.RubikCube != null, "the watched fight");
                Assert.Equal(BattleType.Observer, BattleManager.battleType);
                Assert.Contains(Fight.RubikCube.role_list, r => r.user_id == star.Id);

                ObserverFightModel watch = GameBoot.M<ObserverFightModel>("observerfight");
                watch.C2S_SendChat("nice move");
                boot.RunUntil(() => watch.ChatDatas.Count > 0, "the observer chat");
                Assert.Equal("nice move", watch.ChatDatas[0].msg);
            }
        }
    }
}
