/*
 * Builds a fight command from a scripted step. The acting player is both the source and the target
 * of every effect copied from the step's effect rows.
 */
using fastJSON;
using UnityEngine;
namespace ELMEREX
{
    public class AddHpCreator : IFightCmdCreator
    {
        public protobuf.pbRubikCube CreateFightData(config_fightstep step)
        {
            protobuf.pbRubikCube pbRubik = new protobuf.pbRubikCube();
            pbRubik.fight_cmd = new protobuf.pbFightCmd();
            pbRubik.fight_cmd.act = step.cmd_id;
            pbRubik.fight_cmd.user_id = step.act_player;
            pbRubik.fight_cmd.effect_list = new protobuf.pbFightEffectList();
            for (int i = 0; i < step.cmd_effect.Length; i++)
            {
                protobuf.pbFightEffect pbEffect = new protobuf.pbFightEffect();
                pbEffect.user_id = step.act_player;
                pbEffect.target_id = step.act_player;
                pbEffect.type = step.cmd_effect[i][0];
                // Each row is read as a type followed by arguments: {3, 10, 20} gives type 3 with
                // args 10 and 20, and a one-element row gives no args; an empty row throws at
                // index 0.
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
