/*
 * When args[1] is the Default cube state, shows the forward item of the cube whose id is args[0]
 * and re-enables its bomb animator if it has one. It then calls the cube's RepairUp one second
 * later through a one-shot timer. Any other state does nothing.
 */
using protobuf;

namespace ELMEREX
{
    public class RepairCube : EffectBase
    {
        public RepairCube(pbFightEffect fe) : base(fe)
        {
        }

        public override void Logic()
        {
            Rubik rubik = RubikMgr.Instance.RubikInstance;
            Cube cube = rubik.GetCubeByCubeId(fightEffect.args[0]);
            if (fightEffect.args[1] == (int)CubeState.Default)//先把近面设置为完整的
            {
                cube.ShowForwardItem(false, false);
                if (cube.BombGO != null)
                {
                    cube.BombGO.GetComponent<UnityEngine.Animator>().enabled = true;    //开启动画器，否则不修复动画
                }
                TimeManager.Instance.GetTimer("HandleRepairCube").RegistCallBack(1f, 1, cube.RepairUp);
            }
        }
    }
}
