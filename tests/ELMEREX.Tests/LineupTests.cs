// Jobs: the lineup's screens, opened from the lobby: the hero and its skins, the tower, the dice, the carried items, and the consumable bag.
using GameServer;
using protobuf;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ELMEREX.Tests
{
    /// <summary>
    /// Each test starts its own GameBoot, logs in a named user whose server data the lambda shapes
    /// before login, and waits for the lobby; disposing the boot at the end of the using block ends
    /// that run.
    /// </summary>
    public class LineupTests
    {
        /// <summary>
        /// On the hero or tower screen, opened from its scene object: once it shows the one in use,
        /// picks another that the player owns and taps UseBtn.
        /// </summary>
        static void UseOnScreen(GameBoot boot, Transform sceneObject, string inUse, string pick, string picked)
        {
            // Scene objects are clicked by their GameObject name, so the same helper serves any
            // lobby object that opens a lineup screen.
            boot.Click(sceneObject.name);
            // The screen selects the one in use a frame after it opens.
            boot.RunUntil(() => boot.TextOn("Info/Name") == inUse, inUse + " shown");
            // Picking only after the in-use name appears keeps the screen's own delayed selection
            // from landing after the pick and replacing it.
            boot.Click(pick);
            // The pick is a button named by the model id, while Info/Name shows its display name,
            // so the id and the expected name are passed separately.
            Assert.Equal(picked, boot.TextOn("Info/Name"));
            boot.Click("UseBtn");
            // UseBtn vanishing is the only sign waited on that the choice took effect; callers
            // then check the stored setting themselves.
            boot.RunUntil(() => TouchScreen.Find("UseBtn") == null, picked + " in use");
        }

        /// <summary>The back button, and the name of the model that the lobby's scene object shows then.</summary>
        static string BackToTheLobby(GameBoot boot, Transform sceneObject)
        {
            // InLobby waits for the lobby again, so the child read below belongs to the refreshed
            // scene object.
            boot.Click("BackBtn");
            boot.InLobby();
            // The lobby object's first child is named after the model id, which lets the tests
            // compare it with strings such as "300002".
            return sceneObject.GetChild(0).name;
        }

        [Fact]
        public void HeroIsPutInTheLineup()
        {
            // Lobby.Give adds one of hero 300002 with its change record, so the hero screen lists
            // it as owned; without it the pick could not be used.
            using (GameBoot boot = new GameBoot().LogIn("hero", u => Lobby.Give(u, 300002, 1, new Lobby.Changes(u))).InLobby())
            {
                // The starting hero shows as Cube Knight; 300002 is expected to show as Cube
                // Archer.
                UseOnScreen(boot, MainScene.Instance.main_role, "Cube Knight", "300002", "Cube Archer");
                Assert.Equal(300002, boot.User.Setting.hero);
                Assert.Equal("300002", BackToTheLobby(boot, MainScene.Instance.main_role));
            }
        }

        [Fact]
        public void SkinIsWorn()
        {
            using (GameBoot boot = new GameBoot().LogIn("skin", u => Lobby.Give(u, 300101, 1, new Lobby.Changes(u))).InLobby())
            {
                boot.Click("main_role");
                boot.Click("Skins/300101");
                // A missing Locked child means the given skin counts as owned and can be worn.
                Assert.Null(TouchScreen.Find("Skins/300101/Locked"));
                boot.Click("WearBtn");
                // WearBtn disappearing marks the skin as worn, as UseBtn does for heroes.
                boot.RunUntil(() => TouchScreen.Find("WearBtn") == null, "the skin worn");
                // The skin is stored on the first entry of hero_list, the hero in use here.
                Assert.Equal(300101, boot.User.Setting.hero_list[0].skin);
                Assert.Equal("300101", BackToTheLobby(boot, MainScene.Instance.main_role));
            }
        }

        [Fact]
        public void TowerIsPutInTheLineup()
        {
            // Towers are granted by adding straight to tower_list instead of going through
            // Lobby.Give.
            using (GameBoot boot = new GameBoot().LogIn("tower", u => u.Setting.tower_list.Add(400002)).InLobby())
            {
                UseOnScreen(boot, MainScene.Instance.main_tower, "Stone Tower", "400002", "Iron Tower");
                Assert.Equal(400002, boot.User.Setting.tower);
                Assert.Equal("400002", BackToTheLobby(boot, MainScene.Instance.main_tower));
            }
        }

        [Fact]
        public void DiceArePutInTheLineup()
        {
            using (GameBoot boot = new GameBoot().LogIn("dice", u => u.Setting.dice_list.Add(200002)).InLobby())
            {
                boot.Click("main_dice");
                boot.Click("200002");
                // Before the change, the InUse mark sits on the starting dice 200001.
                Assert.NotNull(TouchScreen.Find("200001/InUse"));
                boot.Click("UseBtn");
                // Here UseBtn stays shown, so the wait is on the InUse mark moving to 200002.
                boot.RunUntil(() => TouchScreen.Find("200002/InUse") != null, "the dice in use");
                Assert.Equal(200002, boot.User.Setting.dice);
                Assert.Equal("200002", BackToTheLobby(boot, MainScene.Instance.main_dice));
            }
        }

        [Fact]
        public void CarriedItemsAreChosenAndACellUnlocked()
        {
            // One open cell and 500 diamonds set the state in which UnlockBtn can open a second
            // cell.
            using (GameBoot boot = new GameBoot().LogIn("items", u => { u.Setting.goods_cell = 1; u.Info.diamond = 500; }).InLobby())
            {
                boot.Click("main_prefab");
                boot.Click("UnlockBtn");
                boot.RunUntil(() => TouchScreen.Find("Cell2/Locked") == null, "the second cell unlocked");
                // One unlock opens only the next cell; Cell3 stays locked.
                Assert.NotNull(TouchScreen.Find("Cell3/Locked"));
                boot.Click("Cell2");
                boot.Click("100005");
                // The icon sprite name is built from the item id, so "prop_icon_100005" shows item
                // 100005 placed in the cell.
                boot.RunUntil(() => TouchScreen.Find("Cell2/Icon").GetComponent<Image>().sprite.name == "prop_icon_100005", "the item in the second cell");
                // goods_list is zero-based, so index 1 is the second cell.
                Assert.Equal(100005, boot.User.Setting.goods_list[1].goods_id);
                Assert.Equal(2, boot.User.Setting.goods_cell);
                boot.Click("BackBtn");
                boot.InLobby();
            }
        }

        [Fact]
        public void ConsumableBagShowsTheServersProps()
        {
            using (GameBoot boot = new GameBoot().LogIn("bag", u => u.Props.Add(new pbBagConsumeProp { id = 500002, num = 4 })).InLobby())
            {
                // Nothing in the game's code opens the bag; it opens over the lobby.
                PresenterMgr.Instance.OpenView("mibao");
                // Prop 500001 was never given yet still has a row, showing a count of "0".
                Assert.Equal("0", boot.TextOn("500001/item/Num"));
                // The count of 4 comes from the server prop added at login.
                Assert.Equal("4", boot.TextOn("500002/item/Num"));
                boot.Click("500002");
                Assert.Equal("Fixed Dice", boot.TextOn("Detail/Name"));
                boot.Click("BackBtn");
                // Closing the bag removes its view, leaving the lobby's main view open below.
                Assert.Null(TouchScreen.Find("mibao"));
                Assert.NotNull(TouchScreen.Find("main"));
            }
        }
    }
}
