/*
 * Highlights the dice on the guide fight view when the step begins and removes the highlight when
 * it finishes. Init ignores its arguments.
 */
using ELMEREX;
using UnityEngine;

public class HightLightDiceAction : GuideActionBase
{
    #region 接口方法


    public override void Init(params object[] ars)
    {
        
    }

    public override bool OnGuideBegin()
    {
        GuideFightPresent presenter = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
        var view = presenter.GetView("guidefight") as GuideFightView;
        view.HightLightDice();
        return true;
    }

    public override bool OnGuideFinished()
    {
        // IsFinished becomes true only here, in the same call that removes the highlight.
        _isFinished = true;
        GuideFightPresent presenter = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
        var view = presenter.GetView("guidefight") as GuideFightView;
        view.DisHightLightDice();
        return true;
    }

    public override bool IsFinished()
    {
        return _isFinished;
    }

    public override void Update(float time)
    {
    }

    #endregion
}
