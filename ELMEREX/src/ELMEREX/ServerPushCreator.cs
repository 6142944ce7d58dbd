/*
 * Turns a pushed step's cmd_effect rows into a fight command with one effect per row, taking the
 * type from the first element and args from the rest.
 */
using protobuf;
using UnityEngine;

namespace ELMEREX
{
    public class ServerPushCreator : IFightCmdCreator
    {
        public pbRubikCube CreateFightData(config_fightstep step)
        {
            pbRubikCube rootInfo = new pbRubikCube();
            rootInfo.fight_cmd = new pbFightCmd();
            rootInfo.fight_cmd.act = step.cmd_id;
            rootInfo.fight_cmd.effect_list = new pbFightEffectList();
            // With no effect rows, the error is logged and a command with an empty effect list is
            // returned.
            if (step.cmd_effect == null)
            {
                Debug.LogError("cmd_effect is null id:" + step.id);
                return rootInfo;
            }
            for (int i = 0; i < step.cmd_effect.Length; ++i)
            {
                pbFightEffect effect = new pbFightEffect();
                // user_id takes target_id and target_id takes act_player, the reverse of
                // RotateCreator.
                effect.user_id = step.target_id;
                effect.target_id = step.act_player;

                effect.type = step.cmd_effect[i][0];

                for (int j = 1; j < step.cmd_effect[i].Length; ++j)
                {
                    effect.args.Add(step.cmd_effect[i][j]);
                }
                rootInfo.fight_cmd.effect_list.list.Add(effect);
            }
            return rootInfo;
        }
    }
}
