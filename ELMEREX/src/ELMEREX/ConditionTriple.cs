/*
 * Reads the item info that the Rubik instance returns from SelectItemInfo and reports true when an
 * item has at least two corners and at least one side, either for a configured item id or for any
 * item.
 */
namespace ELMEREX
{
    using System.Collections.Generic;

    public class ConditionTriple : ICondition
    {
        private int _itemid = -1;

        public ConditionTriple()
        {
        }

        public bool Check()
        {
            List<RubikItemInfo> list = RubikMgr.Instance.RubikInstance.SelectItemInfo();
            // _itemid starts at -1, so without a parameter, or with one of 0 or less, any item can
            // qualify.
            if (this._itemid > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    RubikItemInfo info = list[i];
                    if (info.itemid == this._itemid)
                    {
                        // Only the first entry with that id is judged; for example, corner 2 and
                        // side 1 give true, while corner 2 and side 0 give false even if a later
                        // entry with the same id would pass.
                        if ((info.corner >= 2) && (info.side >= 1))
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
            else
            {
                for (int j = 0; j < list.Count; j++)
                {
                    RubikItemInfo info = list[j];
                    if ((info.corner >= 2) && (info.side >= 1))
                    {
                        return true;
                    }
                }
            }
            // Reached when no entry qualifies, or when no entry carries the configured id.
            return false;
        }

        public void Init(string[] param)
        {
            if ((param != null) && (param.Length > 0))
            {
                this._itemid = int.Parse(param[0]);
            }
        }
    }
}
