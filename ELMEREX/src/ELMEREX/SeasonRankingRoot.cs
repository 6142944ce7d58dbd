/*
 * Holds inspector references to a ranking entry, a tips label, tab buttons, a looping scroll list
 * and a radio group.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
	public class SeasonRankingRoot:UIViewRoot
	{
		public RankingItem Me;
		public Text Tips;
		public RadionButton[] Tabs;
		public LoopVerticalScrollRect ScrollView;
		public RadioButtonGroup Group;

		/// <summary>
		/// The empty override replaces the base Awake, so the base version does not run for this
		/// view.
		/// </summary>
		protected override void Awake()
		{
		}
	}
}
