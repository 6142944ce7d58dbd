/*
 * Plays a sound effect by id when the step begins, then stops it and marks the action done when
 * the step finishes. With no arguments the id stays 0.
 */
using System;
using ELMEREX;

public class PlaySoundAction : GuideActionBase
{
    private int _id;

    public override void Init(params object[] ars)
    {
        if (ars.Length > 0)
        {
            _id = Convert.ToInt32(ars[0]);
        }
    }

    public override bool IsFinished()
    {
        return _isFinished;
    }

    public override bool OnGuideBegin()
    {
        SoundMgr.Instance.PlaySoundEffect(_id);
        return true;
    }

    public override bool OnGuideFinished()
    {
        SoundMgr.Instance.StopEff(_id);
        _isFinished = true;
        return true;
    }
}
