/*
 * Repair command. SetParam keeps the clicked GameObject. CanExecute checks the heal item count,
 * that a Tower on that object or its parents belongs to the local player, and that hp is below the
 * rule's hp_limit. Execute sends only act and user id. HandleUpdateData runs every returned effect
 * and plays a sound.
 */
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using protobuf;
using UnityEngine;

namespace ELMEREX
{
	public class RegHpCmd : FightCommand
    {
        private GameObject tower;
        public RegHpCmd(int cid) : base(cid)
        {
        }

        public override bool CanExecute()
        {
			BattleBase battle = BattleManager.Instance.CurrentBattle;
			PlayerBase localPlayer = battle.LocalPlayer;
			TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
			// Only the first Heal entry counts. A zero count unselects the item and refuses, and
			// no Heal entry lets the check pass.
			for (var i = 0; i < localPlayer.RoleData.goods_list.Count; i++)
			{
				if (localPlayer.RoleData.goods_list[i].key.Value == (int)PropType.Heal)
				{
					if (localPlayer.RoleData.goods_list[i].value.Value == 0)
					{
                        fp.UnSelectItem();
						return false;
					}
					break;
				}
			}
			Tower selTower = tower.GetComponentInParent<Tower>();
			if (selTower == null)
            {
                selTower = tower.GetComponent<Tower>();
            }

            // No Tower shows tip "fight_8". A tower owned by another player is refused without a
            // tip.
            if (selTower == null)
            {
                tp.ShowFloatTipWithKey("fight_8");
                return false;
            }
            else if (selTower.Player != BattleManager.Instance.CurrentBattle.LocalPlayer)
            {
				return false;
            }


			FightModel model = fp.GetModel();
            // A missing hp_limit reads as 0, so any hp of zero or more refuses. Example: hp 10 and
            // limit 10 shows "fight_9" and refuses.
            if(battle.LocalPlayer.RoleData.hp.Value >= model.RubikCube.rule.hp_limit.GetValueOrDefault())
			{
                tp.ShowFloatTipWithKey("fight_9");
                fp.UnSelectItem();
                SoundMgr.Instance.PlaySoundEffect(20004);
                return false;
            }
            


            return true;
        }

        public override void SetParam(params object[] objs)
        {
            base.SetParam(objs);
            tower = objs[0] as GameObject;
        }
        public override void HandleUpdateData(pbRubikCube data)
        {
            CommandEffectMgr.Instance.ExecCommandEffect(data.fight_cmd.effect_list.list, true);
            SoundMgr.Instance.PlaySoundEffect(40002);
        }

        public override void Execute()
        {
            BinaryWriter br = GameNetManager.BeginSend(FightModel.RubikAction, TinyNet.ClientType.Fight, TinyNet.PackageType.RC4);
            pbFightCmd fc = new pbFightCmd();
            fc.act = cid;
            fc.user_id = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
            Serializer.Serialize(br.BaseStream, fc);
            GameNetManager.EndSend(TinyNet.ClientType.Fight, true);
        }
    }
}
