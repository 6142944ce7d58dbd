// Jobs: the tutorial; practice and the campaign; watching a running fight.
using System.Linq;
using GameServer;
using protobuf;
using UnityEngine.EventSystems;
using Xunit;

namespace ELMEREX.Tests
{
    public class GuidePracticeWatchTests
    {
        private static FightModel Fight
        {
            get { return GameBoot.P<FightPresent>("fight").GetModel(); }
        }

        [Fact]
        public void NewPlayerPlaysTheTutorialFightRenamesAndReturnsToLogin()
        {
            // The sign-in answers as the login screen opens; the player taps login once the lobby's scene
            // has loaded behind it (the tutorial opens its door).
            System.Environment.SetEnvironmentVariable("SDK_USER_ID", "newbie");
            using (GameBoot boot = new GameBoot())
            using (ErrorLog log = new ErrorLog())
            {
                boot.RunUntil(() => MainScene.Instance != null, "the lobby's scene behind the login");
                boot.LogIn("newbie", null, false);
                // Each step of the overlay waits for a tap on its mask (or its time), and plays its part of the fight.
                boot.RunUntil(() => boot.TextOn("Content") == "Welcome! This cube is your arena.", "the first step");
                Assert.Equal("You", boot.TextOn("Players/Player0/Name"));
                Assert.Equal(BattleType.Guide, BattleManager.battleType);
                boot.Click("Mask0");
                boot.RunUntil(() => boot.TextOn("Content") == "Roll the dice to start your turn.", "the roll step");
                boot.Click("Mask0");
                boot.RunUntil(() => boot.TextOn("Content") == "Turn a layer, then let your tower fire.", "the attack step");
                // The scripted roll has been played: the turn can be handed over.
                boot.RunUntil(() => TouchScreen.Find("HandeOverBt") != null, "the rolled turn");
                boot.Click("Mask0");
                // The last step's overlay covers the result until it is tapped away.
                boot.RunUntil(() => boot.TextOn("Content") == "Tutorial done. Have fun!", "the last step");
                Assert.NotNull(TouchScreen.Find("guidefinish"));
                boot.Click("Mask0");
                boot.RunUntil(() => TouchScreen.Find("Mask0") == null, "the overlay's end");
                // The tutorial's end asks a name of a player who never changed it.
                boot.TypeText("NameInput", "Newbie");
                boot.Click("SureBtn");
                boot.RunUntil(() => TouchScreen.Find("NameInput") == null, "the rename");
                Assert.Equal("Newbie", boot.User.Info.nickname);
                boot.Click("QuitBt");
                boot.RunUntil(() => TouchScreen.Find("Bt_denglu01") != null, "the login screen");
                Assert.Contains(10001, boot.User.Guides);
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        /// <summary>The lobby's Pve button, then (once the first-clear list has come) chapter 1's levels.</summary>
        private static void OpenChapter(GameBoot boot)
        {
            boot.Click("Pve");
            boot.RunUntil(() => GameBoot.P<PracticePresent>("practice").GetModel().allAwardLevel != null, "the first-clear list (2220)");
            boot.Click("Chapters/1");
        }

        [Fact]
        public void PracticeStartsAFightAgainstBots()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            using (ErrorLog log = new ErrorLog())
            {
                OpenChapter(boot);
                Assert.Equal("Knock out the rival", boot.TextOn("TargetDes"));
                boot.Click("BackBtn");
                boot.Click("PracticeBtn");
                boot.RunUntil(() => Fight.RubikCube != null, "the practice fight");
                Assert.Equal(4, Fight.RubikCube.battle_type);
                Assert.Equal(3, Fight.RubikCube.role_list.Count);
                Assert.Single(Fight.RubikCube.role_list, r => r.user_id == boot.User.Id);
                Assert.Equal(boot.User.Info.nickname, boot.TextOn("fight/Players/Player0/Name"));
                // Given up, then the results' fight again: a new practice fight, through the Transition scene.
                pbRubikCube first = Fight.RubikCube;
                boot.RunUntil(() => BattleManager.Instance.battleReady, "the fight's start", 30);
                boot.Click("SettingBt");
                boot.Click("SurrenderBt");
                boot.RunUntil(() => TouchScreen.Find("FihgtBt") != null, "the results", 30);
                boot.Click("FihgtBt");
                boot.RunUntil(() => Fight.RubikCube != first && BattleManager.Instance.battleReady, "the new practice fight", 30);
                Assert.Equal(4, Fight.RubikCube.battle_type);
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        /// <summary>Campaign level 1 from its button, up to its fight and pve screens; the pve screen's reset only tips.</summary>
        private static PveBattle StartCampaignLevel(GameBoot boot)
        {
            OpenChapter(boot);
            boot.Click("StartBt");
            boot.RunUntil(() => TouchScreen.Find("ResetBtn") != null && BattleManager.Instance.battleReady, "the level's fight and pve screens");
            Assert.Equal(99, Fight.RubikCube.battle_type);
            Assert.Equal("Knock out the rival", boot.TextOn("pve/Target/TargetDes"));
            boot.Click("ResetBtn");
            Assert.Equal("Common 37", boot.TextOn("Window1(Clone)/Text"));
            return (PveBattle)BattleManager.Instance.CurrentBattle;
        }

        /// <summary>With the attack prop selected, a tap on the centre of the rival's layer.</summary>
        private static void AttackTheRival(GameBoot boot, PveBattle battle)
        {
            Cube centre = RubikMgr.Instance.RubikInstance.GetLayer(battle.LocalPlayer.TowerToward).CenterCube;
            boot.Click(centre.ShowGO.name + "/face_" + battle.LocalPlayer.TowerToward);
        }

        [Fact]
        public void CampaignLevelIsWonWhenTheRivalFalls()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            using (ErrorLog log = new ErrorLog())
            {
                PveBattle battle = StartCampaignLevel(boot);
                pbRole rival = battle.GetPlayer(1).RoleData;
                boot.Click("Prop2/Collider");
                AttackTheRival(boot, battle);
                boot.RunUntil(() => rival.hp == 9, "the hit on the rival");
                Assert.Equal("<size=24>1/</size>9", boot.TextOn("Prop2/Num"));
                // Ten such hits fell the rival, and the player holds two attacks: the rival is down to its last hit point.
                // The fight takes no tap on a cube within 0.15 s of the last.
                rival.hp = 1;
                boot.RunFor(0.2);
                AttackTheRival(boot, battle);
                boot.RunUntil(() => TouchScreen.Find("finish/Win") != null, "the won level's result");
                // A first clear: the level's award, claimed from the server (2221); back to the chapter, the level done.
                Assert.Equal("+100", boot.TextOn("finish/Rewards/#0/Num"));
                boot.Click("QuitBt");
                boot.RunUntil(() => TouchScreen.Find("LevelContent/1/Done") != null, "the chapter's levels, level 1 done");
                Assert.Equal("100", boot.TextOn("popmenu/Diamond"));
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void CampaignLevelIsLostBySurrender()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            using (ErrorLog log = new ErrorLog())
            {
                StartCampaignLevel(boot);
                boot.Click("SettingBt");
                boot.Click("SurrenderBt");
                Assert.Equal("Finish tips 3", boot.TextOn("finish/Tips"));
                Assert.NotNull(TouchScreen.Find("finish/Lose"));
                boot.Click("QuitBt");
                boot.RunUntil(() => TouchScreen.Find("LevelContent/1/StartBt") != null, "the chapter's levels");
                Assert.Null(TouchScreen.Find("LevelContent/1/Done"));
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void CampaignTrapTakesTheLastShieldAndHitPoint()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            using (ErrorLog log = new ErrorLog())
            {
                PveBattle battle = StartCampaignLevel(boot);
                // A roll of one onto a trap (2 damage), with one shield point and one hit point left: both go.
                pbRole me = battle.LocalPlayer.RoleData;
                me.hp = 1;
                me.shield = 1;
                Fight.FinalRubkCube.square_list[me.square_id.Value].face_list[(me.face_id.Value + 7) % 8].event_prop = 101101;
                int[] range = Data.CurrLevelInitData.dice_num_range;
                Data.CurrLevelInitData.dice_num_range = new[] { 1, 1 };
                try
                {
                    boot.Click("RollBt");
                }
                finally
                {
                    Data.CurrLevelInitData.dice_num_range = range;
                }
                boot.RunUntil(() => me.shield == 0 && me.hp == 0, "the fall on the trap");
                // The walk's result, which the fight's next commands start from, holds the same.
                pbRole walked = Fight.FinalRubkCube.role_list.Single(r => r.user_id == me.user_id);
                Assert.Equal(0, walked.hp);
                Assert.Equal(0, walked.shield);
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void RunningFightIsWatchedFromTheBoard()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            using (ErrorLog log = new ErrorLog())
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
                boot.Click("main02_Modular/kanban");
                Assert.Equal(star.Info.nickname, boot.TextOn("Nickname"));
                BulletinBoadrdModel board = GameBoot.M<BulletinBoadrdModel>("bulletinboard");
                protobuf.pbFightBoardList shown = board.BoardData;
                boot.Click("RefreshBt");
                boot.RunUntil(() => board.BoardData != shown, "the board again");
                boot.Click("WatchBt");
                boot.RunUntil(() => Fight.RubikCube != null, "the watched fight");
                Assert.Equal(BattleType.Observer, BattleManager.battleType);
                Assert.Contains(Fight.RubikCube.role_list, r => r.user_id == star.Id);
                // The watched fight's players, the watcher's chat, and the way out.
                Assert.Equal(star.Info.nickname, boot.TextOn("Players/Player0/Name"));
                boot.TypeText("Input", "nice move");
                boot.Click("SendBt");
                Assert.Equal("<color=#5896E9FF>" + boot.User.Info.nickname + ":</color>nice move", boot.TextOn("ObMsgItem(Clone)/Text"));
                boot.Click("ChatWin/ExitBt");
                boot.RunUntil(() => TouchScreen.Find("Pve") != null && TouchScreen.Find("ChatWin") == null, "the lobby again");
                Assert.DoesNotContain("Exception", log.Text);
            }
        }
    }
}
