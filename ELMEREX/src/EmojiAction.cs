/*
 * Guide action keyed by a player uid and an emoji name, and Init needs exactly two arguments for
 * these. OnGuideBegin looks up the fight view's player item for the uid and returns false when
 * there is none. OnGuideFinished marks the action done.
 */
using System;
using ELMEREX;
using System.Collections.Generic;

public class EmojiAction : GuideActionBase
{
    private int? _uid;
    private string _emojiName; //动作
    private static Dictionary<string, int> _emojiMap;

    public override void Init(params object[] ars)
    {
        // The null check comes before Length, so a missing argument array is ignored instead of
        // throwing.
        if (ars == null || ars.Length != 2)
            return;

        _uid = Convert.ToInt32(ars[0]);
        _emojiName = Convert.ToString(ars[1]);
    }

    public override bool IsFinished()
    {
        return _isFinished;
    }

    public override bool OnGuideBegin()
    {
        GuideFightPresent presenter = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
        var view = presenter.GetView("guidefight") as GuideFightView;
        var player = view.GetPlayerItem(_uid);
        if (player == null)
        {
            return false;
        }
        switch (_emojiName)
        {
            case "appear":
                break;
            case "idle":
                break;
            case "sad":
                break;
            case "happy":
                break;
            case "show":
                break;
            case "praise":
                break;
            case "beg":
                break;
            default:
                break;
        }
        return true;
    }

    public override bool OnGuideFinished()
    {
        // Completion is set only here, so IsFinished turns true only after the finish hook has
        // run.
        _isFinished = true;
        return true;
    }

    public override void Update(float time)
    {
    }
}
