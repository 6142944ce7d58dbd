// Jobs: the tutorial battle; the dungeon series; resume an unfinished fight; practice; a fight turn; the fight result; a campaign level; watching a fight.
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
                BattleOfTheLoadingView(boot);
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
                RubikBattle battle = BattleOfTheLoadingView(boot);
                boot.RunUntil(() => battle.GetState() != "Preload", "the loaded fight");
                Assert.True(FightCmdMgr.Instance.ExecuteCommand(FightCmdDefine.Surrender));
                boot.RunUntil(() => Fight.ResultList != null, "the fight results");
                pbFightResult mine = Fight.ResultList.list.Single(r => r.user_id == boot.User.Id);
                Assert.Equal(Fight.ResultList.list.Count, mine.rank);
                boot.RunUntil(() => GameBoot.ViewMade("finish", "finish"), "the result screen");
            }
        }

        [Fact]
        public void CampaignLevelIsWonWhenTheRivalFalls()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                PveBattle battle = LoadCampaignLevel(boot);
                // The rival's hp reaches 0, as the local attacks' hurt effects would bring it
                // (attacks need the cube's pieces, which the blank prefab lacks); the level's trigger wins.
                Fight.RubikCube.role_list.Single(r => r.user_id == 1).hp = 0;
                boot.RunUntil(() => battle.GetState() == "Finish", "the won level");
                pbFightResult result = Fight.ResultList.list.Single();
                Assert.Equal(1, result.rank);
                // A first clear carries the level's award and asks the server for it (2221).
                Assert.Equal(new[] { 1, 100 }, new[] { result.goods_list[0].key.Value, result.goods_list[0].value.Value });
                boot.RunUntil(() => GameBoot.ViewMade("finish", "finish"), "the result screen");
                Assert.Equal(1, GameBoot.P<MainPresent>("main").pveLevel);
            }
        }

        [Fact]
        public void CampaignSurrenderTakesTheLocalPlayerOut()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                PveBattle battle = LoadCampaignLevel(boot);
                Assert.True(FightCmdMgr.Instance.ExecuteCommand(FightCmdDefine.Surrender));
                Assert.Equal(0, battle.LocalPlayer.RoleData.hp);
            }
        }

        /// <summary>Logs in and loads campaign level 1 as its button does, up to the level's players.</summary>
        private static PveBattle LoadCampaignLevel(GameBoot boot)
        {
            // The result's analytics read the season info, which the lobby requests as it opens;
            // the practice window asks for the first-clear list as it opens.
            SeasonModel season = GameBoot.P<SeasonPresent>("season").GetModel();
            season.C2S_FightSeasonInit();
            PracticeModel practice = GameBoot.P<PracticePresent>("practice").GetModel();
            practice.C2S_PveFirstAwardInfo();
            boot.RunUntil(() => season.FightSeasonInfo != null && practice.allAwardLevel != null, "the season info and the first-clear list (2220)");
            // Level 1's button, as PracticeView.ClickStartPve does.
            GameBoot.P<PvePresent>("pve").LoadPveBattle(1);
            BattleManager.battleType = BattleType.Pve;
            PresenterMgr.Instance.OpenView("battleloading");
            boot.RunUntil(() => BattleManager.Instance.CurrentBattle is PveBattle, "the battle of the loading view");
            PveBattle battle = (PveBattle)BattleManager.Instance.CurrentBattle;
            // The preload builds the level locally: cube, players and the level's triggers
            // (the theme scene's camera is missing, so it stops there, before the rubik and views).
            boot.RunUntil(() => battle.GetAllPlayers().Count == 2, "the level's players");
            Assert.NotNull(battle.Cube);
            Assert.Equal(99, Fight.RubikCube.battle_type);
            Assert.Equal(new int?[] { 30, 10 }, Fight.RubikCube.role_list.Select(r => r.hp));
            Assert.Equal("Preload", battle.GetState());
            return battle;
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
