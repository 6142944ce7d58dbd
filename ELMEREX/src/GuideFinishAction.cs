/*
 * Opens the guide finish view when the step begins, passing false and null to OpenView. Init takes
 * no arguments, and the finish hook only reports success.
 */
using ELMEREX;
using UnityEngine;

public class GuideFinishAction : GuideActionBase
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
        GuideFinishPresent presenter = PresenterMgr.Instance.GetPresenter<GuideFinishPresent>("guidefinish");
        presenter.OpenView("guidefinish", false, null);
        return true;
    }

    public override bool OnGuideFinished()
    {
        return true;
    }

    public override void Update(float time)
    {
    }
}
