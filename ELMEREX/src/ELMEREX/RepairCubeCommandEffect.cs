/*
 * Plays a cube repair on the cube whose id is args[0]. For args[1] 0, it hides the cube's forward
 * item and restarts the bomb object's Recover animation from its start if a bomb exists. It then
 * schedules the cube's RepairUp on the "HandleRepairCube" timer with a 1.3 second value. Any other
 * args[1] only finishes the command.
 */
using protobuf;

namespace ELMEREX
{
    //0:修复
    public class RepairCubeCommandEffect : CommandEffectBase
    {
        public RepairCubeCommandEffect(CommandEffType type) : base(type)
        {
        }
        public override void ParseData()
        {
            base.ParseData();
        }
        public override void Exec(pbFightEffect data)
        {
            Rubik rubik = RubikMgr.Instance.RubikInstance;
            Cube targetCube = rubik.GetCubeByCubeId(data.args[0]);
            if(data.args[1]==0)
            {
                targetCube.ShowForwardItem(false, false);
                if (targetCube.BombGO != null)
                {
                    targetCube.BombGO.GetComponent<UnityEngine.Animator>().Play("Recover", 0, 0f);
                }
                TimeManager.Instance.GetTimer("HandleRepairCube").RegistCallBack(1.3f, 1, targetCube.RepairUp, null, true);
            }
            isFinish = true;
        }

    }
}
