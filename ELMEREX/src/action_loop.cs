/*
 * Marks the owning effect as looping from begin until end, and update reports whether every
 * processor in allAction has ended.
 */
using System.Collections.Generic;
using UnityEngine;

public class action_loop : action_processor
{

    /// <summary>
    /// Processors that update polls through IsEnd.
    /// </summary>
    public List<action_processor> allAction = new List<action_processor>();

    private bool _allFinish = true;

    public action_loop()
    {
    }

    public override void begin()
    {
        base.begin();
        config_action_processer data = this.frame.data as config_action_processer;
        _effect.Loop = true;
        _allFinish = true;
    }

    /// <summary>
    /// Returns true only when every entry reports IsEnd; an empty list gives true on the first
    /// call.
    /// </summary>
    public override bool update(int current_skill_frame, float time)
    {
        _allFinish = true;
        for (int i = 0; i < allAction.Count; i++)
        {
            if (!allAction[i].IsEnd)
            {
                _allFinish = false;
                break;
            }
        }
        return _allFinish;
    }

    public override void end()
    {
        _effect.Loop = false;
        base.end();
    }

}
