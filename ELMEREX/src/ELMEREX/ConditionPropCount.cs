/*
 * Counts the faces on every cube square whose prop is positive, and reports true with a fail tip
 * when that count is below the configured minimum.
 */
namespace ELMEREX
{
    public class ConditionPropCount : ICondition
    {
        private int _count;

        public ConditionPropCount()
        {
        }

        public bool Check()
        {
            FightModel model = PresenterMgr.Instance.GetPresenter<FightPresent>("fight").GetModel();
            int num = 0;
            for (int i = 0; i < model.RubikCube.square_list.Count; i++)
            {
                for (int j = 0; j < model.RubikCube.square_list[i].face_list.Count; j++)
                {
                    if (model.RubikCube.square_list[i].face_list[j].prop > 0)
                    {
                        num++;
                    }
                }
            }
            // For example, with _count 3 and two faces holding props, the result is true; with
            // _count left at 0, the result is never true.
            if (num < this._count)
            {
                TriggerMgr.Instance.failTipContext = "practice_fail_tips3";
                return true;
            }
            return false;
        }

        public void Init(string[] param)
        {
            if ((param != null) && (param.Length > 0))
            {
                // int.Parse throws on non-numeric input rather than falling back to a default.
                this._count = int.Parse(param[0]);
            }
        }
    }
}
