/*
 * Shield item command. SetParam stores the target tower, and CanExecute checks the local player's
 * shield stock, that the tower belongs to the local player, and that the shield is below the rule
 * limit. On a failed check it may deselect the item, show a tip or play a sound. Execute sends the
 * command id and user id, and HandleUpdateData plays the returned effects and a sound.
 */
namespace ELMEREX
{
    using protobuf;
    using TinyNet;
    using UnityEngine;

    public class ShieldCmd : FightCommand
    {
        /// <summary>
        /// Set only by SetParam, and CanExecute reads it, so SetParam must be called first.
        /// </summary>
        private GameObject tower;

        public ShieldCmd(int cid)
            : base(cid)
        {
        }

        public override bool CanExecute()
        {
            BattleBase battle = BattleManager.Instance.CurrentBattle;
            PlayerBase player = battle.LocalPlayer;
            TipsPresent tipsPresent = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            FightPresent fight = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            GuideFightPresent guide = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");

            // Finds the shield entry in the goods list. A count of 0 deselects the item in Fight
            // or Guide mode, does nothing extra in Observer mode, and refuses the command. The
            // first shield entry ends the search; with no shield entry at all this check passes.
            for (int i = 0; i < player.RoleData.goods_list.Count; i++)
            {
                if (player.RoleData.goods_list[i].key.Value == (int)PropType.Sheild)
                {
                    if (player.RoleData.goods_list[i].value.Value == 0)
                    {
                        if (BattleManager.battleType == BattleType.Fight)
                        {
                            fight.UnSelectItem();
                        }
                        else if (BattleManager.battleType == BattleType.Guide)
                        {
                            guide.UnSelectItem();
                        }
                        else if (BattleManager.battleType == BattleType.Observer)
                        {
                        }

                        return false;
                    }

                    break;
                }
            }

            //一定要有自己的塔
            Tower targetTower = tower.GetComponentInParent<Tower>();
            if (targetTower == null)
            {
                tower.GetComponent<Tower>();
            }

            // No Tower on the object or its parents gives the "fight_8" tip and refuses the
            // command.
            if (targetTower == null)
            {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("fight_8");
                return false;
            }

            // A tower owned by another player is refused with no tip.
            if (targetTower.Player != battle.LocalPlayer)
            {
                return false;
            }

            FightModel modle = fight.GetModel();
            // The shield must stay below the limit. Example: with a limit of 3, a shield of 3 is
            // refused and a shield of 2 is allowed. A missing limit reads as 0, which refuses
            // every shield value of 0 or more.
            if (battle.LocalPlayer.RoleData.shield.Value >=
                modle.RubikCube.rule.shield_limit.GetValueOrDefault())
            {
                tipsPresent.ShowFloatTipWithKey("fight_9");
                if (BattleManager.battleType == BattleType.Fight)
                {
                    fight.UnSelectItem();
                }
                else if (BattleManager.battleType == BattleType.Guide)
                {
                    guide.UnSelectItem();
                }
                else if (BattleManager.battleType == BattleType.Observer)
                {
                }

                SoundMgr.Instance.PlaySoundEffect(20004);
                return false;
            }

            return true;
        }

        public override void SetParam(params object[] objs)
        {
            base.SetParam(objs);
            this.tower = objs[0] as GameObject;
        }

        public override void HandleUpdateData(pbRubikCube data)
        {
            // Base handling runs first, then the effect list plays, then the sound.
            base.HandleUpdateData(data);

            pbFightCmd cmd = data.fight_cmd;
            int userId = cmd.user_id.Value;
            BattleBase battle = BattleManager.Instance.CurrentBattle;
            Player p = battle.GetPlayer(userId);
            CommandEffectMgr.Instance.ExecCommandEffect(data.fight_cmd.effect_list.list, true, false,
                EffectSource.Normal);

            SoundMgr.Instance.PlaySoundEffect(40001);
        }

        public override void Execute()
        {
            //把包发出去 
            var writer = GameNetManager.BeginSend(FightModel.RubikAction, ClientType.Fight, PackageType.RC4);
            // The packet carries only the command id and user id; the tower is not sent.
            pbFightCmd info = new pbFightCmd();

            info.act = cid;
            info.user_id = (PresenterMgr.Instance.GetPresenter<UserPresent>("user")).GetUserId();

            ProtoBuf.Serializer.Serialize(writer.BaseStream, info);
            GameNetManager.EndSend(ClientType.Fight);
        }
    }
}
