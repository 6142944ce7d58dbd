/*
 * Builds a select command whose only client parameter is the int read from the item key of the
 * step's cmd_param JSON; no effect list is set.
 */
using protobuf;
using System.Collections.Generic;

namespace ELMEREX
{
    public class SelectCreator : IFightCmdCreator
    {
        public pbRubikCube CreateFightData(config_fightstep step)
        {
            pbRubikCube rootInfo = new pbRubikCube();
            rootInfo.fight_cmd = new pbFightCmd();
            rootInfo.fight_cmd.act = step.cmd_id;
            rootInfo.fight_cmd.user_id = step.act_player;

            Dictionary<string, object> dic = fastJSON.JSON.Parse(step.cmd_param) as Dictionary<string, object>;
            rootInfo.fight_cmd.client_params.Add(int.Parse(dic["item"].ToString()));
            return rootInfo;
        }
    }
}
