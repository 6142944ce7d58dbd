/*
 * Scans every cube snapshot held by the pve presenter and counts TriggerEventProp effects whose
 * target is the snapshot's first role, optionally counting only those whose first argument equals
 * the configured id. It returns true once that count reaches the threshold, and the tally is
 * rebuilt from the whole list on each call.
 */
namespace ELMEREX
{
    using protobuf;
    using System.Collections.Generic;

    public class ConditionSamePosCount : ICondition
    {
        private int _count;
        private int _curr;
        private int id;

        public ConditionSamePosCount()
        {
        }

        public bool Check()
        {
            List<pbRubikCube> list = PresenterMgr.Instance.GetPresenter<PvePresent>("pve")._pve_Data;
            // An empty list returns early, so _curr keeps whatever value it had.
            if (list.Count == 0)
            {
                return false;
            }
            this._curr = 0;
            pbRubikCube item = null;
            for (int i = 0; i < list.Count; i++)
            {
                item = list[i];
                if (((item.fight_cmd != null) && (item.fight_cmd.effect_list != null)) && (item.fight_cmd.effect_list.list.Count > 0))
                {
                    List<pbFightEffect> list2 = item.fight_cmd.effect_list.list;
                    for (int j = 0; j < list2.Count; j++)
                    {
                        // A missing target_id counts as 0 in this comparison with the first role's
                        // user id.
                        if ((list2[j].type == (int)CommandEffType.TriggerEventProp) && (list2[j].target_id.GetValueOrDefault() == item.role_list[0].user_id.Value))
                        {
                            // An id of 0 or less, which is the value when no first parameter is
                            // given, counts every matching effect whatever its args hold.
                            if (this.id > 0)
                            {
                                if (list2[j].args[0] == this.id)
                                {
                                    // _curr is reset at the start of each Check, so counts from
                                    // earlier calls do not carry over.
                                    this._curr++;
                                }
                            }
                            else
                            {
                                this._curr++;
                            }
                        }
                    }
                }
            }
            if (this._curr >= this._count)
            {
                return true;
            }
            return false;
        }

        public void Init(string[] param)
        {
            // The threshold defaults to 1, so a single effect is enough; for example, the params
            // "5" and "2" require two effects whose args[0] is 5.
            this._count = 1;
            if (param != null)
            {
                if (param.Length > 0)
                {
                    this.id = int.Parse(param[0]);
                }
                if (param.Length > 1)
                {
                    this._count = int.Parse(param[1]);
                }
            }
        }
    }
}
