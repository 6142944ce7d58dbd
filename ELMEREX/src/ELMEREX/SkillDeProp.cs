/*
 * Passes its fight effect to the fight model's OnChange when the logic runs, with no scene work of
 * its own.
 */
using UnityEngine;
using protobuf;

namespace ELMEREX
{
    public class SkillDeProp : EffectBase
    {
        public SkillDeProp(protobuf.pbFightEffect pb) : base(pb)
        {
        }

        public override void Logic()
        {
            FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel fightModel = fightPresent.GetModel();
            fightModel.OnChange(fightEffect);
        }
    }
}
