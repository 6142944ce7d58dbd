/*
 * Saves guide progress when the step finishes. Every Init argument becomes an id sent through
 * C2S_SaveGuide in order, and then the user's level is reported through GuideFinish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ELMEREX;

public class SaveGuideAction : GuideActionBase
{
    private List<int> _saveIds = new List<int>();

    public override void Init(params object[] ars)
    {
        if (ars.Length > 0)
        {
            // Ids are appended without clearing or removing duplicates, so a repeated Init sends
            // the earlier ids again.
            for (int i = 0; i < ars.Length; i++)
            {
                _saveIds.Add(Convert.ToInt32(ars[i]));
            }
        }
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
        UserModel user = presenter.GetModel();
        for (int i = 0; i < _saveIds.Count; i++)
        {
            user.C2S_SaveGuide(_saveIds[i]);
        }
        ThinkingGameInterface.Instance.GuideFinish(user.GetLv());
        return true;
    }
}
