/*
 * Applies one cube refresh by updating an item on the layer given by args[0] at args[1] and
 * args[2], then finishes at once.
 */
using protobuf;

namespace ELMEREX
{
    public class RefreshCubeCommandEffect : CommandEffectBase
    {
        public RefreshCubeCommandEffect(CommandEffType type) : base(type)
        {

        }

        public override void Exec(pbFightEffect data)
        {
            RubikMgr.Instance.RubikInstance.GetLayer(data.args[0]).UpdateItem(data.args[1],data.args[2],1);
            //更新消除效果
            RubikMgr.Instance.RubikInstance.UpdateTripleEffect();
            isFinish = true;
        }
    }
}
