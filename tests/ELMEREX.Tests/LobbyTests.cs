// Jobs: the lobby's data, PvP match start and cancel, rename and description, gacha, lottery.
using System.Collections.Generic;
using System.Linq;
using GameServer;
using protobuf;
using UnityEngine.EventSystems;
using Xunit;

namespace ELMEREX.Tests
{
    /// <summary>
    /// Most tests start from a logged-in lobby through GameBoot's chained LogIn().InLobby(). Server
    /// state is changed while holding boot.Server.Sync.
    /// </summary>
    public class LobbyTests
    {
        [Fact]
        public void LobbyShowsTheLineupThePlayersInFightsAndTheLotteryTimer()
        {
            using (ErrorLog log = new ErrorLog())
            using (GameBoot boot = new GameBoot())
            {
                User other = boot.ServerUser("other");
                // A fight is started for another user before login, so the lobby's count of
                // players in fights, MatchPlayer, reads 1.
                lock (boot.Server.Sync)
                    Fight.Start(boot.Server, new[] { other }, 2, null, 2, 1);
                // The lottery time is set 2 h 30 s (7230 s) ahead, so the countdown starts with
                // 02:00. The seconds are not checked because time passes during the boot.
                boot.LogIn("lobby", u => u.LotteryTime = Server.Now() + 2 * 3600 + 30).InLobby();
                Assert.Equal("1", boot.TextOn("MatchPlayer"));
                Assert.StartsWith("02:00:", boot.TextOn("ChouJiangTime"));
                Assert.Equal(boot.User.Info.nickname, boot.TextOn("RoleBtn/Name"));
                // The lobby's scene shows the lineup: the hero's skin and the tower.
                Assert.Equal("300001", MainScene.Instance.main_role.GetChild(0).name);
                // The first child of main_role and of main_tower is named by the piece's id. These
                // ids fall in the ranges the gacha test maps to Players (above 300000) and Towers
                // (above 400000).
                Assert.Equal("400001", MainScene.Instance.main_tower.GetChild(0).name);
                // CollapseBt hides CollapseGo and CollapseBt_1 shows it again. The asserts rely on
                // Find yielding null while the object is hidden.
                boot.Click("CollapseBt");
                Assert.Null(TouchScreen.Find("CollapseGo"));
                boot.Click("CollapseBt_1");
                Assert.NotNull(TouchScreen.Find("CollapseGo"));
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void MatchStartsAndCancels()
        {
            using (ErrorLog log = new ErrorLog())
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            {
                // A Match tap opens the match view with its seconds counter and marks the user
                // busy on the server.
                boot.Click("Match");
                Assert.Equal(Data.GetLanguageValue("match_6"), boot.TextOn("match/Title"));
                Assert.Matches(@"^Matching\.\.\. \d+s$", boot.TextOn("match/Time"));
                Assert.True(MatchHandlers.Busy(boot.User));
                boot.Click("CancelBt");
                // The wait covers both the view closing and the server dropping the user before
                // the second Match.
                boot.RunUntil(() => !PresenterMgr.Instance.IsViewOpened("match") && !MatchHandlers.Busy(boot.User), "the cancelled match");
                // Matched again, the empty seats go to bots; the loading view makes the battle, and the fight opens.
                boot.Click("Match");
                // Players/#2 exists only once a third seat is filled, which only bots can do here.
                // The extra argument gives RunUntil a longer wait.
                boot.RunUntil(() => PresenterMgr.Instance.IsViewOpened("fight") && TouchScreen.Find("Players/#2/Name") != null, "the fight's players", 30);
                Assert.IsType<RubikBattle>(BattleManager.Instance.CurrentBattle);
                // Seat #0 is the local player.
                Assert.Equal(boot.User.Info.nickname, boot.TextOn("Players/#0/Name"));
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void ProfileIsRenamedAndDescribedOnItsScreens()
        {
            using (ErrorLog log = new ErrorLog())
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            {
                boot.Click("RoleBtn");
                Assert.Equal(boot.User.Id.ToString(), boot.TextOn("Card/Id"));
                boot.Click("Rename");
                // Confirming before any name is typed shows the rename_5 warning window instead of
                // renaming.
                boot.Click("SureBtn");
                Assert.Equal(Data.GetLanguageValue("rename_5"), boot.TextOn("Window1(Clone)/Text"));
                boot.TypeText("NameInput", "Renamed");
                boot.Click("SureBtn");
                // The test waits for the window to close, then checks the new name on the card, on
                // the lobby button and on the server account.
                boot.RunUntil(() => TouchScreen.Find("NameInput") == null, "the rename window closed");
                Assert.Equal("Renamed", boot.TextOn("Card/Name"));
                Assert.Equal("Renamed", boot.TextOn("RoleBtn/Name"));
                Assert.Equal("Renamed", boot.User.Info.nickname);
                boot.Click("DesBtn");
                boot.TypeText("DesInput", "about me");
                boot.Click("SureBtn");
                boot.RunUntil(() => TouchScreen.Find("DesInput") == null, "the description window closed");
                Assert.Equal("about me", boot.TextOn("Card/Desc"));
                Assert.Equal("about me", boot.User.Info.desc);
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void LevelUpWindowOpensAndItsButtonClosesIt()
        {
            using (ErrorLog log = new ErrorLog())
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            {
                lock (boot.Server.Sync)
                {
                    // Only id and lv are set in the pushed pbUser. The client answers with the
                    // level-up window, whose unlock list includes entry 20.
                    boot.User.Info.lv = 2;
                    boot.User.Push(13002, new pbUser { id = boot.User.Id, lv = 2 });
                }
                Assert.Equal(Data.GetLanguageValue(Data.Unlocks[20].des), boot.TextOn("CurUnlockContent/20"));
                boot.Click("SureBtn");
                boot.RunUntil(() => TouchScreen.Find("CurUnlockContent") == null, "the level-up window closed");
                // Once the window is closed, the lobby's level label shows the new level.
                Assert.Equal("Lv.2", boot.TextOn("RoleBtn/Lv"));
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void BlockLayoutOpensFromTheSceneAndBackCloses()
        {
            using (ErrorLog log = new ErrorLog())
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            {
                // Tapping the scene object opens blocklayout. Back must return to main and leave
                // blocklayout closed.
                boot.Click("main02_Modular/main02_mofang");
                boot.Click("Back");
                boot.RunUntil(() => PresenterMgr.Instance.IsViewOpened("main"), "the lobby again");
                Assert.False(PresenterMgr.Instance.IsViewOpened("blocklayout"));
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void GachaPieceGoesIntoTheLineup()
        {
            using (GameBoot boot = new GameBoot().LogIn("gacha", u => u.Info.first_gacha = 1).InLobby())
            using (ErrorLog log = new ErrorLog())
            {
                // Listen collects the BuyNiuDan updates, and the first one's Values holds the won
                // piece's id.
                List<KeyValuesUpdate> bought = GameBoot.Listen("BuyNiuDan");
                boot.Click("main02_niudanji");
                boot.Click("BuyBtn");
                boot.RunUntil(() => bought.Count > 0, "the gacha answer");
                int id = (int)bought[0].Values;
                // The id range picks the table: above 400000 is a tower, above 300000 a hero,
                // anything else a dice. For example, 300002 is read from Data.Players.
                string name = id > 400000 ? Data.Towers[id].name : id > 300000 ? Data.Players[id].name : Data.Fight_dices[id].name;
                Assert.Equal(Data.GetLanguageValue(name), boot.TextOn("NiuDanInfo/Info/Name"));
                boot.Click("UseBtn");
                // lineup is read only once, so the wait below relies on the server changing this
                // object's fields rather than replacing it.
                pbFightSetting lineup = boot.User.Setting;
                boot.RunUntil(() => lineup.hero == id || lineup.tower == id || lineup.dice == id, "the new piece in the lineup");
                // The book lists the pieces still missing: the other two.
                boot.Click("BookBtn");
                // Each piece appears in the book exactly when it is not the one just won. For
                // example, winning 400002 leaves 300002 and 200002 listed.
                foreach (int piece in new[] { 300002, 400002, 200002 })
                    Assert.Equal(piece != id, TouchScreen.Find(piece.ToString()) != null);
                boot.Click("CloseBookBtn");
                boot.Click("BackBtn");
                boot.InLobby();
                // Back in the lobby, the role, tower or dice slot of the scene shows the won piece
                // as its first child.
                Assert.Contains(id.ToString(), new[] { MainScene.Instance.main_role, MainScene.Instance.main_tower, MainScene.Instance.main_dice }.Select(t => t.GetChild(0).name));
                Assert.DoesNotContain("Exception", log.Text);
            }
        }

        [Fact]
        public void LotteryFreeSpinPaysThenTheNextWaits()
        {
            using (GameBoot boot = new GameBoot().LogIn("laba").InLobby())
            using (ErrorLog log = new ErrorLog())
            {
                boot.Click("chouJiang");
                // The free spin pays out the amount in the reward list's cell named 2, and the
                // popup shows the same amount.
                boot.Click("CanGet");
                string won = boot.TextOn("Reward/List/2/Num");
                Assert.Equal(won, boot.TextOn("prefab/Reward/Num"));
                // The draws left to the special round stay shown beside it.
                Assert.Equal("9", boot.TextOn("prefab/Panel/RoundLeft"));
                // Gold rises by the win from 1000. A win of 50, for example, shows "1050".
                Assert.Equal((1000 + int.Parse(won)).ToString(), boot.TextOn("popmenu/Gold"));
                boot.Click("notice/Close");
                // With the free spin used, CanBuy shows the prefab_4 notice instead of spinning.
                boot.Click("CanBuy");
                Assert.Equal(Data.GetLanguageValue("prefab_4"), boot.TextOn("Window1(Clone)/Text"));
                boot.Click("BackBtn");
                boot.InLobby();
                Assert.DoesNotContain("Exception", log.Text);
            }
        }
    }
}
