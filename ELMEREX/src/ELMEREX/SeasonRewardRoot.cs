/*
 * A UIViewRoot that exposes a single looping vertical scroll list for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
	public class SeasonRewardRoot:UIViewRoot
	{
        public LoopVerticalScrollRect ScrollView;
	}
}
