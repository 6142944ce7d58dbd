using UnityEngine;

namespace ELMEREX
{
    public class ChangeItem : EffectBase
    {
        public ChangeItem(protobuf.pbFightEffect fe) : base(fe)
        {
        }

        /// <summary>
        /// Updates the fight screen model only; no visual effect is played.
        /// </summary>
        public override void Logic()
        {
            FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel fightModel = fightPresent.GetModel();
            fightModel.OnChange(fightEffect);
        }
    }
}
