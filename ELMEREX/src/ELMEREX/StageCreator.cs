/*
 * Builds a stage-change snapshot with no fight command: act_player becomes the acting user, and
 * the stage and round keys of cmd_param set game_stage and round.
 */
using protobuf;
using System.Collections.Generic;

namespace ELMEREX
{
    public class StageCreator : IFightCmdCreator
    {
        public pbRubikCube CreateFightData(config_fightstep step)
        {
            pbRubikCube rootInfo = new pbRubikCube();
            rootInfo.current_act_user_id = step.act_player;
            Dictionary<string, object> dic = fastJSON.JSON.Parse(step.cmd_param) as Dictionary<string, object>;
            rootInfo.game_stage = int.Parse(dic["stage"].ToString());
            rootInfo.round = int.Parse(dic["round"].ToString());
            return rootInfo;
        }
    }
}
