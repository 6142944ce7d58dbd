/*
 * When the step finishes, opens the rename view from the pop menu presenter, but only if the
 * user's nickname change count is 0. A null count counts as 0 through GetValueOrDefault.
 */
using System.Collections.Generic;
using UnityEngine;
using ELMEREX;

public class RenameAction : GuideActionBase
{
    public override void Init(params object[] ars)
    {
        
    }

    public override bool IsFinished()
    {
        return _isFinished;
    }

    public override bool OnGuideBegin()
    {
        return true;
    }

    public override bool OnGuideFinished()
    {
        _isFinished = true;
        UserPresent presenter = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
        UserModel user_model = presenter.GetModel();
        if (user_model.userInfo.change_nickname_times.GetValueOrDefault() == 0)
        {
            var ins = PresenterMgr.Instance.GetPresenter<ELMEREX.PopMenuPresent>("popmenu");
            ins.OpenView("rename", false, null);
        }
        return true;
    }
}
