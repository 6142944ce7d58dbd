/*
 * Counts calls to Check and passes from the call matching Init's first parameter onward; with no
 * parameter, the first call passes.
 */
namespace ELMEREX
{
    public class ConditionCounter : ICondition 
    {
		public int _count;
		private int _curr;
		public ConditionCounter()
		{
			
		}
		
		public void Init(string[] param)
		{
			if(param != null && param.Length > 0)
			{
				_count = int.Parse (param[0]);
			}
		}

		public bool Check()
		{
			_curr++;
			if(_curr>=_count)
			{
				return true;
			}
			return false;
		}
	}
}
