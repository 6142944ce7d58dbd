// Rules of the rubik cube: a layer turn (as the server's rotate confirm drives it) moves the ring of
// that layer and nothing else, keeps the shown blocks, the logical blocks, their ids and their faces
// in step, four quarter turns or a turn and its reverse give the cube back; towers and opposite
// layers (RubikUtils) agree with the layers, from each stand face.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace ELMEREX.Tests
{
    [Collection("rules")]
    public class RulesCubeTests
    {
        static void Turn(Rubik rubik, int layer, bool clockwise)
        {
            rubik.RotateLayer(layer, clockwise);
            Assert.True(rubik.IsRotating(), "layer " + layer + " does not turn");
            for (int step = 0; rubik.IsRotating(); step++)
            {
                Assert.True(step < 100, "the turn never ends");
                RubikMgr.Instance.UpdateLogic(0.05f);
            }
        }

        static void Near(Vector3 expected, Vector3 actual, string what)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, what + ": expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// Whatever has been turned: every slot of a layer holds a block standing in that slot's
        /// place, a block's id is the id the place had at the start, the shown block stands where
        /// the logical one does, and each face type points the way of its layer.
        /// </summary>
        static void AssertConsistent(Rubik rubik, Vector3[,] slotPlace, Dictionary<(int, int, int), int> placeId)
        {
            for (int layer = 0; layer < 6; layer++)
                for (int slot = 0; slot < 8; slot++)
                    Near(slotPlace[layer, slot], rubik.GetLayer(layer).GetCube(slot).CenterPos, "layer " + layer + " slot " + slot);
            foreach (Cube cube in rubik._allCubes)
            {
                Vector3 p = cube.CenterPos;
                Assert.Equal(placeId[Place(p)], cube.ID);
                Near(p, cube.ShowGO.transform.position, "shown block " + cube.ID);
                for (int face = 0; face < 6; face++)
                    Near(rubik.GetLayer(face).Axis, (cube.GetFaceCenterPos(face) - p).normalized, "block " + cube.ID + " face " + face);
            }
        }

        static (int, int, int) Place(Vector3 p)
        {
            return ((int)System.Math.Round(p.x), (int)System.Math.Round(p.y), (int)System.Math.Round(p.z));
        }

        static Vector3[,] SlotPlaces(Rubik rubik)
        {
            Vector3[,] places = new Vector3[6, 8];
            for (int layer = 0; layer < 6; layer++)
                for (int slot = 0; slot < 8; slot++)
                    places[layer, slot] = rubik.GetLayer(layer).GetCube(slot).CenterPos;
            return places;
        }

        [Fact]
        public void ALayerTurnMovesItsRingAndKeepsBlocksIdsAndFacesInStep()
        {
            for (int stand = 0; stand < 3; stand++)
            {
            Rubik rubik = RulesGame.NewCube(stand);
            Vector3[,] places = SlotPlaces(rubik);
            Dictionary<(int, int, int), int> ids = new Dictionary<(int, int, int), int>();
            foreach (Cube cube in rubik._allCubes)
                ids[Place(cube.CenterPos)] = cube.ID;
            AssertConsistent(rubik, places, ids);
            for (int layer = 0; layer < 6; layer++)
            {
                foreach (bool clockwise in new[] { true, false })
                {
                    Layer turning = rubik.GetLayer(layer);
                    List<Cube> ring = new List<Cube>(turning.AllCubes);
                    Dictionary<Cube, Vector3> before = new Dictionary<Cube, Vector3>();
                    foreach (Cube cube in rubik._allCubes)
                        before[cube] = cube.ShowGO.transform.position;
                    Turn(rubik, layer, clockwise);
                    foreach (Cube cube in rubik._allCubes)
                    {
                        bool moved = (cube.ShowGO.transform.position - before[cube]).magnitude > 0.5f;
                        Assert.True(moved == ring.Contains(cube), "layer " + layer + " turn moved block at " + before[cube] + ": " + moved);
                    }
                    // The ring advances two slots (one edge and one corner) the way the turn goes.
                    for (int slot = 0; slot < 8; slot++)
                        Assert.Same(ring[slot], turning.GetCube(clockwise ? RubikDefine.ClockWiseIndex[slot] : RubikDefine.AntiClockIndex[slot]));
                    AssertConsistent(rubik, places, ids);
                }
            }
            }
        }

        [Fact]
        public void FourQuarterTurnsOrATurnAndItsReverseGiveTheCubeBack()
        {
            Rubik rubik = RulesGame.NewCube();
            Dictionary<Cube, Quaternion> start = new Dictionary<Cube, Quaternion>();
            foreach (Cube cube in rubik._allCubes)
                start[cube] = cube.ShowGO.transform.rotation;
            Cube[][] layers = new Cube[6][];
            for (int layer = 0; layer < 6; layer++)
                layers[layer] = (Cube[])rubik.GetLayer(layer).AllCubes.Clone();

            for (int layer = 0; layer < 6; layer++)
            {
                for (int i = 0; i < 4; i++)
                    Turn(rubik, layer, true);
                Turn(rubik, layer, false);
                Turn(rubik, layer, true);
                for (int l = 0; l < 6; l++)
                    Assert.Equal(layers[l], rubik.GetLayer(l).AllCubes);
                foreach (Cube cube in rubik._allCubes)
                    Assert.True(System.Math.Abs(Quaternion.Dot(start[cube], cube.ShowGO.transform.rotation)) > 0.9999f, "block " + cube.ID + " is left turned");
            }
        }

        [Fact]
        public void TowersStandOverTheirLayerAndOppositeLayersFaceAway()
        {
            for (int stand = 0; stand < 3; stand++)
            {
                Rubik rubik = RulesGame.NewCube(stand);
                for (int square = 0; square < 3; square++)
                    Near(rubik.GetLayer(square).Axis * 1.5f, RubikUtils.GetTowerPosition(stand, square), "stand " + stand + " tower of " + square);
                for (int layer = 0; layer < 6; layer++)
                    Near(rubik.GetLayer(layer).Axis * -1f, rubik.GetLayer(RubikUtils.GetOppositeLayerType(layer)).Axis, "opposite of " + layer);
            }
        }
    }
}
