// One logged-in game shared by the Rules* tests, and the battle scene they build on it.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace ELMEREX.Tests
{
    public sealed class RulesGame : IDisposable
    {
        public readonly GameBoot Boot = new GameBoot().LogIn("rules").InLobby();

        public static UserModel User
        {
            get { return GameBoot.P<UserPresent>("user").GetModel(); }
        }

        public static FightModel Fight
        {
            get { return GameBoot.P<FightPresent>("fight").GetModel(); }
        }

        static int _cubes;

        /// <summary>
        /// A practice battle with the shipped theme and a 3x3x3 cube whose block i stands where the
        /// game's index layout puts it, as the battle scene's cube prefab does, seen from the given stand face.
        /// </summary>
        public static Rubik NewCube(int standFace = 0)
        {
            BattleManager.battleType = BattleType.Test;
            TestBattle battle = BattleManager.Instance.CreateBattle<TestBattle>();
            battle.SetTheme(Data.Themes.Values.First());
            GameObject root = new GameObject("rules_cube" + ++_cubes);
            for (int i = 0; i < 27; i++)
            {
                GameObject cube = new GameObject(RubikDefine.CubePrefix + i);
                cube.transform.SetParent(root.transform);
                cube.transform.position = new Vector3(i % 3 - 1, i / 9 - 1, i % 9 / 3 - 1);
            }
            battle.Cube = root;
            RubikMgr.Instance.CreateRubik(standFace, root.name);
            return RubikMgr.Instance.RubikInstance;
        }

        public void Dispose()
        {
            RubikMgr.Instance.DestroyRubik();
            BattleManager.Instance.CurrentBattle = null;
            Boot.Dispose();
        }
    }

    [CollectionDefinition("rules")]
    public class RulesCollection : ICollectionFixture<RulesGame>
    {
    }
}
