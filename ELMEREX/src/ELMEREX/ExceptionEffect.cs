/*
 * Plays buff visuals from a buff-state effect, where args[0] is the buff id in Data.Buffs and
 * args[1] its remaining rounds. When the rounds equal the buff's exist_round, the create skill
 * plays. When they are zero or below, the delete skill plays. In that case the command stays
 * unfinished until the skill's callback sets isFinish.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
namespace ELMEREX
{
	/// <summary>
	/// 玩家状态改变
	/// </summary>
    public class ExceptionEffect : CommandEffectBase
    {
        public ExceptionEffect(CommandEffType type) : base(type)
        {
            
        }

        public override void Exec(protobuf.pbFightEffect data)
        {
            base.Exec(data);
            Player AOper = null;
            if (data.user_id.GetValueOrDefault() != 0)
                player = BattleManager.Instance.CurrentBattle.GetPlayer(data.user_id.Value);//命令施放者
            if (data.target_id.GetValueOrDefault() != 0)
                AOper = BattleManager.Instance.CurrentBattle.GetPlayer(data.target_id.Value);//命令受到者

            bool monitor = false;
            int createID = 0;
            // Equality with exist_round is taken as a new buff. A create_effect_id of 0 or less
            // means no skill is played.
            if(data.args[1] == Data.Buffs[data.args[0]].exist_round)
            {//新增buff
                createID = Data.Buffs[data.args[0]].create_effect_id;
                if (createID > 0)
                {
                    SkillManager.Instance.AddSkill(createID, null, null, null, player, AOper);
                }
            }
            
            if(data.args[1] <= 0)
            {
                createID = Data.Buffs[data.args[0]].delete_effect_id;
                if (createID > 0)//buff删除效果监听
                {
                    // The callback with index 1 runs EffectCallBack, which finishes the command.
                    // Without a delete skill, monitor stays false and the command finishes at
                    // once.
                    ProcesserCallBack callback = new ProcesserCallBack(1, EffectCallBack);
                    SkillManager.Instance.AddSkill(createID, null, null, new ProcesserCallBack[] {callback}, player, AOper);
                    monitor = true;
                }
            }

            if (!monitor)
            {
                isFinish = true;
            }
        }
        void EffectCallBack(object o)
        {
            isFinish = true;
        }
    }
}
