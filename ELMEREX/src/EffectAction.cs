/*
 * Shows or hides a named effect on the guide fight view at one of two points in a guide step. Init
 * takes exactly three arguments: the effect name, a mode where 1 loads and any other value hides,
 * and a stage where 1 acts in OnGuideBegin and 2 acts in OnGuideFinished.
 */
using System;
using ELMEREX;
using UnityEngine;

public class EffectAction : GuideActionBase
{
    private string _effName;
    private int _param;
    private int _stage;

    public override void Init(params object[] ars)
    {
        // With any other argument count every field keeps its default, and stage 0 makes both
        // hooks do nothing.
        if (ars.Length != 3)
        {
            return;
        }
        _effName = ars[0].ToString();
        _param = Convert.ToInt32(ars[1]);
        _stage = Convert.ToInt32(ars[2]);
    }

    public override bool IsFinished()
    {
        return _isFinished;
    }

    public override bool OnGuideBegin()
    {
        if (_stage == 1)
        {
            GuideFightPresent presenter = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
            var view = presenter.GetView("guidefight") as GuideFightView;
            if (_param == 1)
            {
                view.LoadEffect(_effName);
            }
            else
            {
                view.HideEffect(_effName);
            }
        }
        return true;
    }

    public override bool OnGuideFinished()
    {
        // Example: arguments (name, 0, 2) do nothing at begin and hide the effect here.
        if (_stage == 2)
        {
            GuideFightPresent presenter = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
            var view = presenter.GetView("guidefight") as GuideFightView;
            if (_param == 1)
            {
                view.LoadEffect(_effName);
            }
            else
            {
                view.HideEffect(_effName);
            }
        }
        return true;
    }

    public override void Update(float time)
    {
    }
}
