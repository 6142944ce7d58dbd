/*
 * Handles fight effects that the server pushes. Execute sends a fight command carrying this
 * command id and the user id. HandleUpdateData ignores any reply whose act is not 14; otherwise it
 * plays the effect list and scans it to collect rewards and pass turn-energy changes to the fight
 * model.
 */
namespace ELMEREX
{
    using System.Collections.Generic;
    using protobuf;
    using TinyNet;
    using UnityEngine;

    public class ServerPushCmd : FightCommand
    {
        public ServerPushCmd(int id) : base(id)
        {
        }

        public override bool CanExecute()
        {
            return base.CanExecute();
        }

        public override void Execute()
        {
            //把包发出去 
            var writer = GameNetManager.BeginSend(FightModel.RubikAction, ClientType.Fight, PackageType.RC4);
            pbFightCmd info = new pbFightCmd();

            info.act = cid;
            info.user_id = (PresenterMgr.Instance.GetPresenter<UserPresent>("user")).GetUserId();

            ProtoBuf.Serializer.Serialize(writer.BaseStream, info);
            GameNetManager.EndSend(ClientType.Fight);
        }

        public override void HandleUpdateData(pbRubikCube data)
        {
            if (data.fight_cmd.act != 14)
            {
                return;
            }

            // The effects are the same in both branches; only the third argument differs, true
            // during the EventJudge stage and false otherwise.
            if (BattleManager.Instance.CurrentBattle.TM.GameStage == GameStage.EventJudge)
            {
                CommandEffectMgr.Instance.ExecCommandEffect(data.fight_cmd.effect_list.list, true, true,
                    EffectSource.ServerPush);
            }
            else
            {
                CommandEffectMgr.Instance.ExecCommandEffect(data.fight_cmd.effect_list.list, true, false,
                    EffectSource.ServerPush);
            }

            BattleBase battle = BattleManager.Instance.CurrentBattle;

            var list = data.fight_cmd.effect_list.list;
            var gets = new List<pbFightEffect>();
            // 被动技能中奖励处理
            bool isInPassive = false; //被动技能执行过程中废弃后端下发的AddProp
            for (int i = 0; i < list.Count; i++)
            {
                var effect = list[i];
                FightEffType type = (FightEffType)(effect.type ?? 0);
                // A TriggerEventProp is collected for any target unless its event prop config is
                // marked passive.
                if (type == FightEffType.TriggerEventProp)
                {
                    // TriggerEventProp是给被动技能
                    int event_prop_id = effect.args[0];
                    if (Data.Event_props[event_prop_id].type != (int)SkillActiveType.Passive)
                    {
                        gets.Add(effect);
                    }
                }


                if (!isInPassive && type == FightEffType.AddProp && battle.IsLocal(effect.target_id))
                {
                    gets.Add(effect);
                }

                if (type == FightEffType.PassiveSkill)
                {
                    isInPassive = true;
                }

                if (type == FightEffType.FinishPassiveSkill)
                {
                    isInPassive = false;
                }

                // Each TurnEnery entry is handed to the model separately, in list order.
                if (type == FightEffType.TurnEnery)
                {
                    var fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                    FightModel model = fightPresent.GetModel();
                    model.OnChange(effect);
                }
            }

            // 需要take的奖励从此传入
            if (gets.Count > 0)
            {
                var ih = battle.RHandler.Get();
                ih.Init(gets, SourceType.Push);
            }
        }
    }
}
