/*
 * Looks up the cube whose id is args[0] and calls its BombUp when the logic runs.
 */
using protobuf;

namespace ELMEREX
{
    public class BombCube:EffectBase
    {
        public BombCube(pbFightEffect fe):base(fe)
        {

        }

        public override void Logic()
        {
            Cube cube = RubikMgr.Instance.RubikInstance.GetCubeByCubeId(fightEffect.args[0]);
            cube.BombUp();
        }
    }
}
