/*
 * Completes like a plain EffectBase; its Logic only calls the base Logic, which is empty.
 */
using UnityEngine;

namespace ELMEREX
{
    public class SkillEnd : EffectBase
    {
        public SkillEnd(protobuf.pbFightEffect pb) : base(pb)
        {
            
        }
        
        public override void Logic()
        {
            base.Logic();
        }
    }
}
