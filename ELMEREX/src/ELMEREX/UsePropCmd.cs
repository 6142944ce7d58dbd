/*
 * Consumable item command. SetParam turns the arguments into ints, and Execute sends them as
 * client_params with the command id. A reply with act 16 is dispatched on its first client param:
 * dice, player or tower, or time. The dice handler registers the walk effects and plays the roll
 * animation on the view for the current battle type. The time handler updates the stage end
 * timestamp before playing effects.
 */
namespace ELMEREX
{
    using System.Collections.Generic;
    using protobuf;
    using TinyNet;
    using UnityEngine;

    public class UsePropCmd : FightCommand
    {
        /// <summary>
        /// Reused across calls; SetParam clears it, so each call replaces the previous arguments.
        /// </summary>
        private List<int> param = new List<int>();

        public UsePropCmd(int cid) : base(cid)
        {
        }

        public override bool CanExecute()
        {
            // Returns true with no stock or target checks.
            return true;
        }

        public override void SetParam(params object[] objs)
        {
            param.Clear();
            for (int i = 0; i < objs.Length; i++)
            {
                // Each argument must be a boxed int; unboxing a long or a string throws
                // InvalidCastException.
                param.Add((int)objs[i]);
            }
        }

        public override void HandleUpdateData(pbRubikCube data)
        {
            if (data.fight_cmd.act != 16)
            {
                return;
            }

            // The reply must carry at least one client param. Each branch is tested on its own,
            // and a value matching none of them does nothing.
            if (data.fight_cmd.client_params[0] == ConsumePropDefine.Dice)
            {
                HandleDice(data);
            }

            if (data.fight_cmd.client_params[0] == ConsumePropDefine.Player ||
                data.fight_cmd.client_params[0] == ConsumePropDefine.Tower)
            {
                CommandEffectMgr.Instance.ExecCommandEffect(data.fight_cmd.effect_list.list, true, false,
                    EffectSource.Normal);
            }

            if (data.fight_cmd.client_params[0] == ConsumePropDefine.Time)
            {
                FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                FightModel modle = fightPresent.GetModel();
                // The new end timestamp is written into the model before the effects run.
                modle.RubikCube.user_stage_end_timestamp = data.user_stage_end_timestamp;
                CommandEffectMgr.Instance.ExecCommandEffect(data.fight_cmd.effect_list.list, true, false,
                    EffectSource.Normal);

                if (BattleManager.battleType == BattleType.Fight)
                {
                    // Only Fight mode refreshes the consumable display; other modes apply the
                    // timestamp and effects without it.
                    var time = (fightPresent.GetView("fight") as FightView);
                    if (time != null)
                    {
                        time.UpdateComsumeProp();
                    }
                }
            }
        }

        /// <summary>
        /// Effects are registered under the user id followed by "Walk", e.g. user 1024 gives
        /// "1024Walk". Fight and Pve check the rotation, register, roll and deselect. Guide and
        /// Observer only register and roll. Any other battle type does nothing.
        /// </summary>
        void HandleDice(pbRubikCube data)
        {
            if (BattleManager.battleType == BattleType.Fight)
            {
                //检查一下之前的旋转
                RubikMgr.Instance.RubikInstance.CheckRotateException();
                //注册表现
                CommandEffectMgr.Instance.RegistData(data.fight_cmd.user_id.Value + "Walk", data.fight_cmd.effect_list.list);

                FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                var p = (fightPresent.GetView("fight") as FightView);
                if (p != null)
                {
                    p.PlayRollAnim(data);
                }

                fightPresent.UnSelectItem();
            }
            else if (BattleManager.battleType == BattleType.Guide)
            {
                //注册表现
                CommandEffectMgr.Instance.RegistData(data.fight_cmd.user_id.Value + "Walk", data.fight_cmd.effect_list.list);

                GuideFightPresent fightPresent = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
                var p = (fightPresent.GetView("guidefight") as GuideFightView);
                if (p != null)
                {
                    p.PlayRollAnim(data);
                }
            }
            else if (BattleManager.battleType == BattleType.Observer)
            {
                CommandEffectMgr.Instance.RegistData(data.fight_cmd.user_id.Value + "Walk", data.fight_cmd.effect_list.list);

                ObserverFightPresent fightPresent = PresenterMgr.Instance.GetPresenter<ObserverFightPresent>("observerfight");
                var p = (fightPresent.GetView("observerfight") as ObserverFightView);
                if (p != null)
                {
                    p.PlayRollAnim(data);
                }
            }
            else if (BattleManager.battleType == BattleType.Pve)
            {
                //检查一下之前的旋转
                RubikMgr.Instance.RubikInstance.CheckRotateException();
                //注册表现
                CommandEffectMgr.Instance.RegistData(data.fight_cmd.user_id.Value + "Walk", data.fight_cmd.effect_list.list);

                FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                var p = (fightPresent.GetView("fight") as FightView);
                if (p != null)
                {
                    p.PlayRollAnim(data);
                }

                fightPresent.UnSelectItem();
            }
        }

        public override void Execute()
        {
            //把包发出去 
            var writer = GameNetManager.BeginSend(FightModel.RubikAction, ClientType.Fight, PackageType.RC4);
            pbFightCmd info = new pbFightCmd();

            info.act = cid;

            // Values go out in the order SetParam received them.
            for (int i = 0; i < param.Count; i++)
            {
                info.client_params.Add(param[i]);
            }

            ProtoBuf.Serializer.Serialize(writer.BaseStream, info);
            GameNetManager.EndSend(ClientType.Fight);
        }
    }
}
