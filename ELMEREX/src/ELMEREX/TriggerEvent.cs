/*
 * A fight effect with empty Logic, so updating it only marks it complete.
 */
using protobuf;

namespace ELMEREX
{
    public class TriggerEvent : EffectBase
    {
        public TriggerEvent(pbFightEffect fe) : base(fe)
        {
        }

        public override void Logic()
        {
        }
    }
}
