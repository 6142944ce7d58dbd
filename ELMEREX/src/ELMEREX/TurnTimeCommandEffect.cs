/*
 * Applies a turn-time update from a fight effect. args[0] is passed to both the fight model and
 * the current battle's TurnManager, so the two agree, and the effect finishes at once.
 */
using protobuf;
using UnityEngine.UI;

namespace ELMEREX
{
    public class TurnTimeCommandEffect : CommandEffectBase
    {
        #region 属性

        #endregion

        public TurnTimeCommandEffect(CommandEffType type) : base(type)
        {
        }

        public override void Exec(pbFightEffect data)
        {
            FightPresent presenter = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel fight = presenter.GetModel();
            fight.UpdateTurnTime(data.args[0]);

            BattleBase battle = BattleManager.Instance.CurrentBattle;
            battle.TM.UpdateTurnTime(data.args[0]);

            isFinish = true;
        }
    }
}
