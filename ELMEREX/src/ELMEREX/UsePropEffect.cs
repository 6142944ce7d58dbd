/*
 * Marks itself finished in its constructor, so this effect performs no action.
 */
using protobuf;

namespace ELMEREX
{
    public class UsePropEffect : CommandEffectBase
    {
        #region 属性

        #endregion

        public UsePropEffect(CommandEffType type) : base(type)
        {
            isFinish = true;
        }
    }
}
