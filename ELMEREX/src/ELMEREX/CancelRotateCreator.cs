/*
 * Turns a scripted step into a cancel-rotation command, reading square_id and clock_wise from the
 * step's JSON parameters.
 */
using System.Collections.Generic;
using fastJSON;
namespace ELMEREX
{
    public class CancelRotateCreator : IFightCmdCreator
    {
        public protobuf.pbRubikCube CreateFightData(config_fightstep step)
        {
            protobuf.pbRubikCube pbRubik = new protobuf.pbRubikCube();
            pbRubik.fight_cmd = new protobuf.pbFightCmd();
            pbRubik.fight_cmd.act = step.cmd_id;
            pbRubik.fight_cmd.user_id = step.act_player;
            Dictionary<string, object> cmd_param = JSON.Parse(step.cmd_param) as Dictionary<string, object>;
            pbRubik.fight_cmd.square_id = int.Parse(cmd_param["square_id"].ToString());
            // Only 1 means clockwise and any other integer gives false; a missing key or
            // non-integer text throws.
            pbRubik.fight_cmd.clock_wise = int.Parse(cmd_param["clock_wise"].ToString()) == 1 ? true : false;
            return pbRubik;
        }
    }
}
