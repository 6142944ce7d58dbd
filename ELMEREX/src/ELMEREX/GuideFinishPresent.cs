using UnityEngine;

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
