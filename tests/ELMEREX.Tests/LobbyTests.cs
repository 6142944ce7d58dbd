// Jobs: the lobby's data, PvP match start and cancel, lineup selection, the consumable bag, rename and description, gacha, lottery.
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
        public void HeroSkinTowerDiceAndItemAreSelected()
        {
            using (GameBoot boot = new GameBoot().LogIn("picker", u => { u.Setting.tower = null; u.Setting.dice = null; u.Setting.goods_cell = 1; }))
            {
                List<KeyValuesUpdate> tower = GameBoot.Listen("TowerChange"), dice = GameBoot.Listen("DiceChange");
                List<KeyValuesUpdate> skin = GameBoot.Listen("WearSkin"), item = GameBoot.Listen("ChangeItem");
                PrefabModel prefab = GameBoot.M<PrefabModel>("prefab");
                prefab.GetFightSetting().tower = 400001;
                prefab.GetFightSetting().dice = 200001;
                prefab.C2S_PrefabChange();
                prefab.C2S_ChangeSkin(300001, 300001);
                GameBoot.P<DefaultItemPresent>("defaultitem").GetModel().C2S_ChangeItem(0, 100003);
                boot.RunUntil(() => tower.Count > 0 && dice.Count > 0 && skin.Count > 0 && item.Count > 0, "the lineup answers");
                Assert.Equal(400001, boot.User.Setting.tower);
                Assert.Equal(200001, boot.User.Setting.dice);
                Assert.Equal(300001, GameBoot.P<PrefabPresent>("prefab").HeroSkin[300001]);
                Assert.Equal(100003, boot.User.Setting.goods_list[0].goods_id);
            }
        }

        [Fact]
        public void ConsumableBagHoldsTheServersProps()
        {
            using (GameBoot boot = new GameBoot().LogIn("bag", u => u.Props.Add(new pbBagConsumeProp { id = 500002, num = 4 })))
            {
                Dictionary<int, pbBagConsumeProp> bag = GameBoot.M<PrefabModel>("prefab").allConsumeProp;
                Assert.Equal(4, bag[500002].num);
            }
        }

        [Fact]
        public void RenameAndDescriptionReachTheProfile()
        {
            using (GameBoot boot = new GameBoot().LogIn())
            {
                List<KeyValuesUpdate> name = GameBoot.Listen("UserNameChange"), desc = GameBoot.Listen("UserDesChange");
                UserModel user = GameBoot.P<UserPresent>("user").GetModel();
                user.C2S_UserChangeName("Renamed");
                user.C2S_UserChangeDes("about me");
                boot.RunUntil(() => name.Count > 0 && desc.Count > 0, "the rename answers");
                Assert.Equal("Renamed", name[0].Values);
                Assert.Equal("about me", desc[0].Values);
                Assert.Equal("Renamed", boot.User.Info.nickname);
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
