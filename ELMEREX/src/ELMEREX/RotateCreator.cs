/*
 * Converts a configured rotate step into a fight command snapshot. The square, direction and
 * optional tower facing come from the cmd_param JSON, and each cmd_effect row becomes either a
 * face update on a square or a fight effect.
 */
using protobuf;
using System.Collections.Generic;

namespace ELMEREX
{
    public class RotateCreator : IFightCmdCreator
    {
        public pbRubikCube CreateFightData(config_fightstep step)
        {
            pbRubikCube rootInfo = new pbRubikCube();
            rootInfo.fight_cmd = new pbFightCmd();
            rootInfo.fight_cmd.act = step.cmd_id;
            rootInfo.fight_cmd.user_id = step.act_player;
            Dictionary<string, object> dic = fastJSON.JSON.Parse(step.cmd_param) as Dictionary<string, object>;
            rootInfo.fight_cmd.square_id = int.Parse(dic["square_id"].ToString());
            // clock_wise is true only when the value is 1.
            rootInfo.fight_cmd.clock_wise = int.Parse(dic["clock_wise"].ToString()) == 1 ? true : false;
            rootInfo.fight_cmd.effect_list = new pbFightEffectList();
            // RotateIndex is read while the step is built during GuideCmdMgr.Init, not when the
            // step is played.
            rootInfo.fight_cmd.client_params.Add(InputMgr.Instance.RotateIndex);
            // A toward key adds a partial role for target_id that carries only the new tower
            // facing.
            if (dic.ContainsKey("toward"))
            {
                var role = new pbRole();
                role.user_id = step.target_id;
                role.tower_toward = int.Parse(dic["toward"].ToString());
                rootInfo.role_list.Add(role);
            }
            Dictionary<int, pbSquare> faceEffect = new Dictionary<int, pbSquare>();
            for (int i = 0; i < step.cmd_effect.Length; ++i)
            {
                // Rows starting with 12 are read as square, face and prop. Rows [12,3,5,40] and
                // [12,3,6,41] produce one square 3 holding faces 5 and 6.
                if (step.cmd_effect[i][0] == 12)
                {
                    int id = step.cmd_effect[i][1];
                    pbSquare square = null;
                    if (!faceEffect.TryGetValue(id, out square))
                    {
                        square = new pbSquare();
                        square.id = id;
                        faceEffect[id] = square;
                    }
                    var face = new pbFace();
                    face.id = step.cmd_effect[i][2];
                    face.prop = step.cmd_effect[i][3];
                    face.event_prop = 0;
                    square.face_list.Add(face);
                }
                else
                {
                    pbFightEffect effect = new pbFightEffect();
                    effect.type = step.cmd_effect[i][0];
                    effect.user_id = step.act_player;
                    // A DeProp effect targets the acting player; other effects target the step's
                    // target_id.
                    if (effect.type == (int)CommandEffType.DeProp)
                    {
                        effect.target_id = step.act_player;
                    }
                    else
                    {
                        effect.target_id = step.target_id;
                    }
                    // Everything after the type is copied into args in order.
                    for (int j = 1; j < step.cmd_effect[i].Length; ++j)
                    {
                        effect.args.Add(step.cmd_effect[i][j]);
                    }
                    rootInfo.fight_cmd.effect_list.list.Add(effect);
                }
            }
            foreach (var item in faceEffect)
            {
                rootInfo.square_list.Add(item.Value);
            }
            return rootInfo;
        }
    }
}
