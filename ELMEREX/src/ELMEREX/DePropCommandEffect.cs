/*
 * Applies a prop-count change by passing the effect to the fight model's OnChange. It finishes at
 * once and shows no visuals.
 */
using UnityEngine;
using DG.Tweening;
namespace ELMEREX
{
	/// <summary>
	/// 修改道具的数量
	/// </summary>
    public class DePropCommandEffect : CommandEffectBase
    {


        public DePropCommandEffect(CommandEffType type) : base(type)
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
