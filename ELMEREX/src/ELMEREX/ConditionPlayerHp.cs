/*
 * Checks whether one player's hp in the current fight model satisfies a configured comparison, and
 * when it does, sets the trigger manager's fail tip and reports true. Init supplies the user id,
 * the operator and the threshold that Check later reads, and "=" is used if no operator is given.
 */
namespace ELMEREX
{
    public class ConditionPlayerHp : ICondition
    {
        private int _userid;
        private int _hp;
        private string _cond;

        public ConditionPlayerHp()
        {
            this._cond = "=";
        }

        public bool Check()
        {
            FightModel model = PresenterMgr.Instance.GetPresenter<FightPresent>("fight").GetModel();
            bool flag = false;
            for (int i = 0; i < model.RubikCube.role_list.Count; i++)
            {
                // GetValueOrDefault turns a missing user_id into 0, so a configured id of 0
                // matches roles that have no id.
                if (model.RubikCube.role_list[i].user_id.GetValueOrDefault() == this._userid)
                {
                    int hp = model.RubikCube.role_list[i].hp.GetValueOrDefault();
                    // Only "=", "<", ">", "<=" and ">=" can succeed; for example, "<=" with _hp 10
                    // and a role hp of 10 sets the flag, while any other operator string leaves it
                    // false.
                    if ((this._cond == "=") && (hp == this._hp))
                    {
                        flag = true;
                        break;
                    }
                    if ((this._cond == "<") && (hp < this._hp))
                    {
                        flag = true;
                        break;
                    }
                    if ((this._cond == ">") && (hp > this._hp))
                    {
                        flag = true;
                        break;
                    }
                    if ((this._cond == "<=") && (hp <= this._hp))
                    {
                        flag = true;
                        break;
                    }
                    if ((this._cond == ">=") && (hp >= this._hp))
                    {
                        flag = true;
                    }
                    // Only the first role with a matching id is judged, because the loop ends here
                    // whether or not its comparison held.
                    break;
                }
            }
            if (flag)
            {
                // The tip is written only on success; on failure any earlier value stays in place.
                TriggerMgr.Instance.failTipContext = "practice_fail_tips4";
            }
            return flag;
        }

        public void Init(string[] param)
        {
            if ((param != null) && (param.Length > 0))
            {
                // When parsing fails, int.TryParse leaves the field at 0.
                if (!int.TryParse(param[0], out this._userid))
                {
                }
                if (param.Length > 1)
                {
                    this._cond = param[1];
                }
                // If a third value is present but not numeric, int.TryParse sets _hp to 0; if it
                // is absent, _hp keeps its previous value.
                if ((param.Length > 2) && !int.TryParse(param[2], out this._hp))
                {
                }
            }
        }
    }
}
