/*
 * Passes when the local player holds none of the item whose id Init parses, and sets the fail tip
 * key when it does.
 */
namespace ELMEREX
{
	//判断道具数是否都为空 
    public class ConditionEmptyItem : ICondition 
    {
		/// <summary>
		/// Stays -1 if Init gets no parameters, and is then passed to GetItemCount as is.
		/// </summary>
		private int _itemid=-1;
		
		public ConditionEmptyItem()
		{
			
		}
		
		public void Init(string[] param)
		{
			if(param != null && param.Length > 0)
			{
				_itemid = int.Parse (param[0]);
			}
		}

		public bool Check()
		{
			Player player = BattleManager.Instance.CurrentBattle.LocalPlayer as Player;
            int count = player.GetItemCount(_itemid);
            if (count == 0)
            {
                TriggerMgr.Instance.failTipContext = "practice_fail_tips1";
                return true;
            }
			return false;
		}
	}
}
