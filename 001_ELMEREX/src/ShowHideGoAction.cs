using System;
using UnityEngine;

/// <summary>
/// Shows the named object when state is above zero and hides it otherwise.
/// </summary>
public class ShowHideGoAction : GuideActionBase
{
    private string _path;
    private int _state;
    private bool _b;

    public override void Init(params object[] ars)
    {
        // A wrong argument count leaves the path empty and the step does nothing.
        if (ars.Length != 2)
        {
            return;
        }
        _path = ars[0].ToString();
        _state = Convert.ToInt32(ars[1]);
    }

    public override bool IsFinished()
    {
        // Finished only once the step's finish has been called.
        return _b;
    }

    public override bool OnGuideBegin()
    {
        if (!string.IsNullOrEmpty(_path))
        {
            GameObject go = GameObject.Find(_path);
            if(go != null)
            {
                go.SetActive(_state > 0);
            }
        }
        return true;
    }

    public override bool OnGuideFinished()
    {
        _b = true;
        return true;
    }
}
