/*
 * Animates the guide mask's circle and hand, taken from Mask entries 2 and 3 of the new player
 * guide view, with DOTween. GuideEnter shrinks the circle in from triple scale and then pulses it
 * without end. RotationGuide slides both from one point to another in a one-second endless loop.
 * OnGuideFinished kills every tween and resets the scales, and IsFinished is always true.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAnimAction : GuideActionBase
{
    private string _animName;
    private Sequence _sequence;
    private RectTransform _circle;
    private RectTransform _hand;
    private Vector2 _from;
    private Vector2 _to;
    private Tweener _tweener0;
    private Tweener _tweener1;
    private Tweener _tweener2;

    public override void Init(params object[] ars)
    {
        _animName = ars[0].ToString();
        // With three arguments, entries 1 and 2 must be lists holding x and y for the start and
        // end points. Otherwise both points stay zero.
        if(ars.Length == 3)
        {
            List<object> ls = ars[1] as List<object>;
            _from = new Vector2(Convert.ToSingle(ls[0]), Convert.ToSingle(ls[1]));
            ls = ars[2] as List<object>;
            _to = new Vector2(Convert.ToSingle(ls[0]), Convert.ToSingle(ls[1]));
        }
    }

    public override bool IsFinished()
    {
        return true;
    }

    public override bool OnGuideBegin()
    {
        // A sequence is created for every name, unknown ones included, so the finish hook always
        // has one to kill.
        _sequence = DOTween.Sequence();
        NewPlayerGuidePresenter presenter = PresenterMgr.Instance.GetPresenter<NewPlayerGuidePresenter>("newplayerguide");
        var view = presenter.GetView("newplayerguide") as NewPlayerGuideView;
        _circle = view.Root.Mask[2].transform as RectTransform;
        _hand = view.Root.Mask[3].transform as RectTransform;

        switch (_animName)
        {
            case "GuideEnter":
                _sequence.Append(_circle.DOScale(3f, 0.3f).From());
                _sequence.AppendCallback(OnEnterComplete);
                break;
            case "RotationGuide":                
                _circle.anchoredPosition = _from;
                _hand.anchoredPosition = _from;
                _tweener1 = _circle.DOAnchorPos(_to, 1f).SetLoops(-1);
                _tweener2 = _hand.DOAnchorPos(_to, 1f).SetLoops(-1);
                break;
        }
        return true;
    }

    private void OnEnterComplete()
    {
        // Yoyo loops between the current scale and 1.2, taking 0.6 seconds each way until killed.
        _tweener0 = _circle.DOScale(1.2F, 0.6F).SetLoops(-1, LoopType.Yoyo);
    }

    public override bool OnGuideFinished()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
        }
        if (_tweener0 != null)
        {
            _tweener0.Kill();
        }
        if(_tweener1 != null)
        {
            _tweener1.Kill();
        }
        if (_tweener2 != null)
        {
            _tweener2.Kill();
        }
        // Killing a loop midway leaves a partial scale, so both transforms are reset to one.
        _circle.localScale = Vector3.one;
        _hand.localScale = Vector3.one;
        return true;
    }
}
