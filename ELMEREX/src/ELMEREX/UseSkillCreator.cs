/*
 * Builds a skill command with one fight effect per cmd_effect row, using the first element as type
 * and the rest as args. user_id takes target_id and target_id takes act_player.
 */
using protobuf;

namespace ELMEREX
{
    public class UseSkillCreator : IFightCmdCreator
    {
        public pbRubikCube CreateFightData(config_fightstep step)
        {
            pbRubikCube rootInfo = new pbRubikCube();
            rootInfo.fight_cmd = new pbFightCmd();
            rootInfo.fight_cmd.act = step.cmd_id;
            rootInfo.fight_cmd.effect_list = new pbFightEffectList();
            // cmd_effect must be set here; an empty array gives an empty effect list.
            for (int i = 0; i < step.cmd_effect.Length; ++i)
            {
                pbFightEffect effect = new pbFightEffect();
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
