// Jobs: the lobby's data, PvP match start and cancel, rename and description, gacha, lottery.
using System.Collections.Generic;
using System.Linq;
using GameServer;
using protobuf;
using UnityEngine.EventSystems;
using Xunit;

namespace ELMEREX.Tests
{
    public class LobbyTests
    {
        [Fact]
        public void LobbyShowsTheLineupThePlayersInFightsAndTheLotteryTimer()
        {
            using (GameBoot boot = new GameBoot())
            {
                User other = boot.ServerUser("other");
                lock (boot.Server.Sync)
                    Fight.Start(boot.Server, new[] { other }, 2, null, 2, 1);
                boot.LogIn("lobby", u => u.LotteryTime = Server.Now() + 2 * 3600 + 30).InLobby();
                Assert.Equal("1", boot.TextOn("MatchPlayer"));
                Assert.StartsWith("02:00:", boot.TextOn("ChouJiangTime"));
                Assert.Equal(boot.User.Info.nickname, boot.TextOn("RoleBtn/Name"));
                // The lobby's scene shows the lineup: the hero's skin and the tower.
                Assert.Equal("300001", MainScene.Instance.main_role.GetChild(0).name);
                Assert.Equal("400001", MainScene.Instance.main_tower.GetChild(0).name);
                boot.Click("CollapseBt");
                Assert.Null(TouchScreen.Find("CollapseGo"));
                boot.Click("CollapseBt_1");
                Assert.NotNull(TouchScreen.Find("CollapseGo"));
            }
        }

        [Fact]
        public void MatchStartsAndCancels()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                List<KeyValuesUpdate> changes = GameBoot.Listen("MatchStatChange");
                MatchPresent match = GameBoot.P<MatchPresent>("match");
                match.MatchType = new pbMatchType { type = 2, sub_type = 1 };
                match.StartMatch(match.MatchType);
                boot.RunUntil(() => changes.Count > 0, "the match start");
                Assert.Equal("Start", changes[0].Key);
                match.CancelMatch();
                boot.RunUntil(() => changes.Count > 1, "the match cancel");
                Assert.Equal("Cancel", changes[1].Key);
                Assert.Equal(2, ((pbId32)changes[1].Values).id);
                boot.RunFor(3.5);
                Assert.Equal(2, changes.Count);
            }
        }

        [Fact]
        public void ProfileIsRenamedAndDescribedOnItsScreens()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            {
                boot.Click("RoleBtn");
                Assert.Equal(boot.User.Id.ToString(), boot.TextOn("Card/Id"));
                boot.Click("Rename");
                boot.Click("SureBtn");
                Assert.Equal(Data.GetLanguageValue("rename_5"), boot.TextOn("Window1(Clone)/Text"));
                boot.TypeText("NameInput", "Renamed");
                boot.Click("SureBtn");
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
            }
        }

        [Fact]
        public void LevelUpWindowOpensAndItsButtonClosesIt()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            {
                lock (boot.Server.Sync)
                {
                    boot.User.Info.lv = 2;
                    boot.User.Push(13002, new pbUser { id = boot.User.Id, lv = 2 });
                }
                Assert.Equal(Data.GetLanguageValue(Data.Unlocks[20].des), boot.TextOn("CurUnlockContent/20"));
                boot.Click("SureBtn");
                boot.RunUntil(() => TouchScreen.Find("CurUnlockContent") == null, "the level-up window closed");
                Assert.Equal("Lv.2", boot.TextOn("RoleBtn/Lv"));
            }
        }

        [Fact]
        public void BlockLayoutOpensFromTheSceneAndBackCloses()
        {
            using (GameBoot boot = new GameBoot().LogIn().InLobby())
            {
                // A tap on the scene's cube reaches its SceneObjectClick through physics, a stand-in here.
                UnityEngine.GameObject cube = MainScene.Instance.transform.Find("dynamic/main02_Modular/main02_mofang").gameObject;
                cube.GetComponent<SceneObjectClick>().OnClick(cube);
                boot.Click("Back");
                boot.RunUntil(() => PresenterMgr.Instance.IsViewOpened("main"), "the lobby again");
                Assert.False(PresenterMgr.Instance.IsViewOpened("blocklayout"));
            }
        }

        [Fact]
        public void GachaGivesAnUnownedPiece()
        {
            using (GameBoot boot = new GameBoot().LogIn("gacha", u => { u.Setting.tower_list.Clear(); u.Info.first_gacha = 1; }))
            {
                List<KeyValuesUpdate> bought = GameBoot.Listen("BuyNiuDan");
                GameBoot.M<NiuDanModel>("niudan").C2S_BuyNiuDan();
                boot.RunUntil(() => bought.Count > 0, "the gacha answer");
                int id = (int)bought[0].Values;
                pbFightSetting lineup = GameBoot.M<PrefabModel>("prefab").GetFightSetting();
                Assert.True(lineup.tower_list.Contains(id) || lineup.dice_list.Contains(id) || lineup.hero_list.Exists(h => h.hero_id == id));
                Assert.Equal(0, GameBoot.P<UserPresent>("user").GetModel().userInfo.first_gacha);
            }
        }

        [Fact]
        public void LotterySpinPaysGold()
        {
            using (GameBoot boot = new GameBoot().LogIn("laba", u => u.LotteryFreeTimes = 1))
            {
                List<KeyValuesUpdate> spins = GameBoot.Listen("Lottery");
                ulong gold = GameBoot.P<UserPresent>("user").GetModel().userInfo.gold.Value;
                GameBoot.M<PrefabModel>("prefab").C2S_LotteryBuy();
                boot.RunUntil(() => spins.Count > 0, "the lottery answer");
                pbLottery spin = (pbLottery)spins[0].Values;
                Assert.NotEmpty(spin.show_reward);
                Assert.Equal(spin.show_reward, GameBoot.M<PrefabModel>("prefab").GetFightSetting().goods_list.Select(g => g.goods_id.Value));
                Assert.Equal(gold + (ulong)spin.reward.list[0].value, GameBoot.P<UserPresent>("user").GetModel().userInfo.gold.Value);
            }
        }
    }
}
