using protobuf;
using UnityEngine;
using DG.Tweening;

namespace ELMEREX
{
	public class GuideFightPresent:Presenter
	{
		public override bool Open()
		{
			return true;
		}

		public void UnSelectItem()
		{
			(GetView("guidefight") as GuideFightView).UnSelectItem();
			FightCmdMgr.Instance.SelectItemCmdClear();
			(BattleManager.Instance.CurrentBattle as GuideBattle).OnUnSelectedItem();
		}

	}
}
