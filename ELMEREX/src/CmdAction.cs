/*
 * A guide step that runs configured commands. On begin it looks up this step's new-player-guide
 * config by Id and runs its enter command; on finish it runs its guide command. Each command
 * reports back through a callback. A missing config entry or an empty command counts as already
 * done. IsFinished turns true as soon as OnGuideFinished runs, while IsCmdFinished waits for both
 * callbacks.
 */
using ELMEREX;

public class CmdAction : GuideActionBase
{
    private bool _isEnterCmdFinished;
    private bool _isGuideCmdFinished;

    public override void Init(params object[] ars)
    {
    }

    public override bool IsFinished()
    {
        return _isFinished;
    }

    public override bool OnGuideBegin()
    {
        config_new_player_guide dt;
        if (Data.NewPlayerGuides.TryGetValue(Id, out dt))
        {
            if (dt.on_enter_fsid == null || dt.on_enter_fsid.Length == 0)
            {
                _isEnterCmdFinished = true;
            }
            else
            {
                GuideCmdMgr.Instance.ExecuteCmd(dt.on_enter_fsid, EnterCmdFinished);
            }
        }
        else
        {
            _isEnterCmdFinished = true;
        }
        return true;
    }

    public override bool OnGuideFinished()
    {
        config_new_player_guide dt;
        if (Data.NewPlayerGuides.TryGetValue(Id, out dt))
        {
            if (dt.on_guide_fsid == null || dt.on_guide_fsid.Length == 0)
            {
                _isGuideCmdFinished = true;
            }
            else
            {
                GuideCmdMgr.Instance.ExecuteCmd(dt.on_guide_fsid, GuideCmdFinished);
            }
        }
        else
        {
            _isGuideCmdFinished = true;
        }
        // Set without waiting for the guide command, so IsFinished can be true while IsCmdFinished
        // is still false.
        _isFinished = true;
        return true;
    }

    private void EnterCmdFinished()
    {
        _isEnterCmdFinished = true;
    }

    private void GuideCmdFinished()
    {
        _isGuideCmdFinished = true;
    }

    public bool IsCmdFinished()
    {
        return _isEnterCmdFinished && _isGuideCmdFinished;
    }

    public override void Update(float time)
    {
    }
}
