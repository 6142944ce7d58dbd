/*
 * Converts a scripted attack step into a fight command. Cube id 0 marks the command as applying to
 * the cube. Every effect row becomes an effect whose source is the acting player.
 */
using System;
using System.Collections.Generic;
using fastJSON;
using obj = System.Object;
namespace ELMEREX
{
    public class AttackCreator : IFightCmdCreator
    {
        public protobuf.pbRubikCube CreateFightData(config_fightstep step)
        {
            protobuf.pbRubikCube pbRubik = new protobuf.pbRubikCube();
            pbRubik.fight_cmd = new protobuf.pbFightCmd();
            pbRubik.fight_cmd.act = step.cmd_id;
            pbRubik.fight_cmd.user_id = step.act_player;
            Dictionary<string, string> cmd_param = JSON.Parse(step.cmd_param) as Dictionary<string, string>;
            //如果是0标志对魔方有效
            pbRubik.fight_cmd.cube_id = 0;

            pbRubik.fight_cmd.effect_list = new protobuf.pbFightEffectList();
            for (int i = 0; i < step.cmd_effect.Length; i++)
            {
                protobuf.pbFightEffect pbEffect = new protobuf.pbFightEffect();
                // The first value of a row is the effect type and the remaining values become args
                // in order, so a row {2, 5} yields type 2 with a single arg 5.
                pbEffect.type = step.cmd_effect[i][0];
                //ShowEffectType类型一律有源且无效有target源
                pbEffect.user_id = step.act_player;
                // Show effects point back at the attacker itself; every other effect type is aimed
                // at the step's target_id.
                if (pbEffect.type == (int)EffectType.ShowEffectType)
                {
                    pbEffect.target_id = step.act_player;
                }
                else
                {
                    pbEffect.target_id = step.target_id;
                }
                for (int j = 1; j < step.cmd_effect[i].Length; j++)
                {
                    pbEffect.args.Add(step.cmd_effect[i][j]);
                }
                pbRubik.fight_cmd.effect_list.list.Add(pbEffect);
            }
            return pbRubik;
        }
    }
}
