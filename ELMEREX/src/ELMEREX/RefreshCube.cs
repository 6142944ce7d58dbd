/*
 * Calls UpdateItem on the layer in args[0] with args[1], args[2] and 1, then refreshes the rubik's
 * triple effects.
 */
using protobuf;

namespace ELMEREX
{
    public class RefreshCube:EffectBase
    {
        public RefreshCube(pbFightEffect fe) : base(fe)
        {
            
        }
        public override void Logic()
        {
            var layer = RubikMgr.Instance.RubikInstance.GetLayer(fightEffect.args[0]);
            layer.UpdateItem(fightEffect.args[1], fightEffect.args[2], 1);
            RubikMgr.Instance.RubikInstance.UpdateTripleEffect();
        }
    }
}
