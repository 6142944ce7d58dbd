/*
 * Slides one fight root player photo in or out with DOTween when the step finishes. Init takes an
 * index and, optionally, an appear flag where 1 means appear. Only indices 1 and 2 are animated,
 * each to a fixed anchored position that differs between portrait and landscape.
 */
using System;
using DG.Tweening;
using UnityEngine;
using ELMEREX;

public class ShowPlayerPhotoAction : GuideActionBase
{
    private Sequence _sequence;
    private int _ind = -1;
    private bool _isAppear = true;

    public override void Init(params object[] ars)
    {
        // One argument sets only the index and keeps the photo appearing. More than two arguments
        // leave the index at -1.
        if(ars != null && ars.Length > 0)
        {
            if(ars.Length == 1)
            {
                _ind = Convert.ToInt32(ars[0]);
            }
            if(ars.Length == 2)
            {
                _ind = Convert.ToInt32(ars[0]);
                _isAppear = Convert.ToInt32(ars[1]) == 1;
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
        // Finished is set first, so an index of -1 still completes the step even though this
        // returns false.
        _isFinished = true;
        if (_ind < 0)
            return false;
        GuideFightPresent presenter = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
        var view = presenter.GetView("guidefight") as GuideFightView;
        var root = view.root as FightRoot;
        // Indices other than 1 and 2 get an empty sequence and no movement.
        _sequence = DOTween.Sequence();
        if (_ind == 2)
        {
            RectTransform tran = root.Players[_ind].transform as RectTransform;
            if (PresenterMgr.Instance.Orientation == ScreenOrientation.Portrait)
            {
                if (_isAppear)
                {
                    // From() makes the photo start at this position and travel to its current one.
                    // OnStart activates it so it is visible while it moves.
                    _sequence.Append(tran.DOAnchorPos(new Vector2(98.27f, 340f), 1f).From().OnStart(() => { root.Players[_ind].gameObject.SetActive(true); }));
                }
                else
                {
                    // Without From(), the photo travels from where it is to this position and is
                    // deactivated when the tween completes.
                    _sequence.Append(tran.DOAnchorPos(new Vector2(98.27f, 340f), 1f).OnComplete(() => { root.Players[_ind].gameObject.SetActive(false); })); 
                }
            }
            else
            {
                if (_isAppear)
                {
                    _sequence.Append(tran.DOAnchorPos(new Vector2(-32.5f, 181.9f), 1f).From().OnStart(() => { root.Players[_ind].gameObject.SetActive(true); }));
                }
                else
                {
                    _sequence.Append(tran.DOAnchorPos(new Vector2(-32.5f, 181.9f), 1f).OnComplete(() => { root.Players[_ind].gameObject.SetActive(false); }));
                }
            }
            
        }
        else if(_ind == 1)
        {
            RectTransform tran = root.Players[_ind].transform as RectTransform;
            // Orientation picks the position, and index 1 follows the same pattern as index 2.
            if (PresenterMgr.Instance.Orientation == ScreenOrientation.Portrait)
            {
                if (_isAppear)
                {
                    _sequence.Append(tran.DOAnchorPos(new Vector2(-96f, 340f), 1f).From().OnStart(() => { root.Players[_ind].gameObject.SetActive(true); }));
                }
                else
                {
                    _sequence.Append(tran.DOAnchorPos(new Vector2(-96f, 340f), 1f).OnComplete(() => { root.Players[_ind].gameObject.SetActive(false); }));
                }
            }
            else
            {
                if (_isAppear)
                {
                    _sequence.Append(tran.DOAnchorPos(new Vector2(-109.2f, 181.9f), 1f).From().OnStart(() => { root.Players[_ind].gameObject.SetActive(true); }));
                }
                else
                {
                    _sequence.Append(tran.DOAnchorPos(new Vector2(-109.2f, 181.9f), 1f).OnComplete(() => { root.Players[_ind].gameObject.SetActive(false); }));
                }
            }
        }
        return true;
    }

}
