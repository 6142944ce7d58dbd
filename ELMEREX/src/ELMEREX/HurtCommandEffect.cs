/*
 * Applies a damage or player-state change by passing the effect to the fight model's OnChange. It
 * finishes at once and plays no visuals.
 */
using UnityEngine;

namespace ELMEREX
{
    /// <summary>
    /// 玩家状态改变
    /// </summary>
    public class HurtCommandEffect : CommandEffectBase
    {
        public HurtCommandEffect(CommandEffType type) : base(type)
        {
            
        }
        
        public override void Exec(protobuf.pbFightEffect data)
        {
            FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>(PlayMode.Fight);
            FightModel fightModel = fightPresent.GetModel();
            fightModel.OnChange(data);
            isFinish = true;
        }
    }
}
