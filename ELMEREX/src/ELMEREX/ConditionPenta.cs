/*
 * Passes when the current Rubik selection has an entry with at least three corners and at least
 * two sides. An optional item id restricts the check to that item.
 */
using System.Collections.Generic;

namespace ELMEREX
{
	public class ConditionPenta : ICondition
	{
		private int _itemid = -1;
		
		public ConditionPenta()
		{
			
		}
		
		public void  Init(string[] param)
		{
			if(param != null && param.Length > 0)
			{
				_itemid = int.Parse (param[0]);
			}
		}

		public bool Check()
		{
			List<RubikItemInfo> result = RubikMgr.Instance.RubikInstance.SelectItemInfo();
			
			//2. side >=2  corner >=3
			if(_itemid>0)
			{
				// Only the first entry with the matching id decides; later entries with the same
				// id are never checked.
				for(int i=0;i<result.Count;i++)
				{
					RubikItemInfo info = result[i];
					if(info.itemid == _itemid)
					{
						if(info.corner>=3 && info.side >=2)
						{
							return true;
						}
						else
						{
							return false;
						}
					}
				}
			}
			else
			{
				for(int i=0;i<result.Count;i++)
				{
					RubikItemInfo info = result[i];
					if(info.corner>=3 && info.side >=2)
					{
						return true;
					}
				}
			}
			// Also reached for an empty selection, or when no entry has the item id.
			return false;
		}
	}
}
