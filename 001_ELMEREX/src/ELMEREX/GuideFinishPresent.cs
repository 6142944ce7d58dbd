using UnityEngine;
using TNAnalytics;

namespace ELMEREX
{
	public class GuideFinishPresent : Presenter
	{
		public override bool Open()
		{
			return true;
		}
	}
}
