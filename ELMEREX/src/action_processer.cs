/*
 * On begin, invokes the skill callback registered under the config's callback key with its stored
 * param; a null callback map or an unknown key does nothing.
 */
using UnityEngine;

public class action_processer : action_processor
{

    public action_processer()
    {
    }

    public override void begin()
    {
        base.begin();
        if (null == _effect.skill.allSkillCallBack)
        {
            return;
        }
        config_action_processer data = this.frame.data as config_action_processer;
        ProcesserCallBack tempOB;
        if (_effect.skill.allSkillCallBack.TryGetValue(data.callback, out tempOB))
        {
            tempOB.CallBack(tempOB.param);
        }
    }
}
