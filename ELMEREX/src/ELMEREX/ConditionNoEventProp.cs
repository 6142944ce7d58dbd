/*
 * Passes when the fight model holds too few event props of one id, and sets the fail tip key when
 * it does. Init reads the prop id and then an optional minimum count.
 */
namespace ELMEREX
{
    public class ConditionNoEventProp : ICondition
    {
        private int _propid = -1;
        private int _count;

        public ConditionNoEventProp()
        {

        }

        public void Init(string[] param)
        {
            if (param != null && param.Length > 0)
            {
                // int.TryParse writes 0 on bad text, so an unparsable id becomes 0 rather than
                // keeping -1.
                int.TryParse(param[0], out _propid);

                if (param.Length > 1)
                    int.TryParse(param[1], out _count);
            }
        }

        public bool Check()
        {
            FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel fm = fp.GetModel();
            int count = fm.GetEventPropCount(_propid);
            // With _count 3 and count 2 it passes; with _count 0 it passes only when count is 0.
            if (count < _count || count == 0)
            {
                TriggerMgr.Instance.failTipContext = "practice_fail_tips2";
                return true;
            }
            return false;
        }
    }
}
