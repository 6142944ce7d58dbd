/*
 * Shows one tip each time the view opens, built from the TipsParam its presenter holds. The
 * Default type clones Window1 into a toast that collapses and is destroyed after a delay. The two
 * dialog types fill Window2 and show a one- or two-button group, whose clicks pass 0 for confirm
 * or 1 for cancel to the param's callbacks. Any other type launches a floating text that moves and
 * fades. Toasts and floats close the view when they finish unless Window2 is active, and _count
 * tracks how many floats are still running.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ELMEREX
{
    public class TipsView : BaseView
    {
        TipsPresent _present;
        TipsRoot _root;

        /// <summary>
        /// Animation of the most recent floating text; it is reassigned for each new one.
        /// </summary>
        Sequence _sequence;

        /// <summary>
        /// Animation of the current toast; a new toast completes the previous one first.
        /// </summary>
        Sequence _sequence1;

        /// <summary>
        /// Number of floating texts still animating; the view closes only when this reaches zero.
        /// </summary>
        int _count;

        float _internal = 0;
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool success = base.Init(name, pre, root);
            _present = pre as TipsPresent;
            _root = root as TipsRoot;

            InitOnce();

            return success;
        }
        void InitOnce()
        {
            this.ViewOpenEvent += OnViewOpen;
            this.ViewCloseEvent += OnViewClose;

            // Window1 and FloatText serve as templates cloned for each tip, so the originals stay
            // hidden or empty.
            _root.FloatText.text = string.Empty;
            _root.DialogText.text = string.Empty;
            _root.Window1.SetActive(false);

            // Both confirm buttons share OnConfirm; which one is visible depends on the dialog
            // type chosen in Init.
            EventTriggerListener.Get(_root.DialogConfirmBt1).onClick += OnConfirm;
            EventTriggerListener.Get(_root.DialogConfirmBt2).onClick += OnConfirm;
            EventTriggerListener.Get(_root.DialogCancelBt).onClick += OnCancel;

        }

        void OnViewOpen(BaseView v)
        {
            Init();
        }

        void OnViewClose(BaseView v)
        {
            // Drops any floating-text count left over at close, so the next open starts from zero.
            _count = 0;
        }

        /// <summary>
        /// Passes index 0 to whichever callbacks are set, both if both are, then closes and leaves
        /// Param in place.
        /// </summary>
        void OnConfirm(GameObject g)
        {
            if (_present.Param.OnClickAction != null)
                _present.Param.OnClickAction(0);
            if (_present.Param.OnClickAction_1 != null)
                _present.Param.OnClickAction_1(0, _present.Param.Params);
            this.Close();
        }

        void OnCancel(GameObject g)
        {
            // Param is captured before the callbacks run so it can be compared afterwards. A
            // callback that assigns a new Param, for example by requesting another tip, keeps this
            // view open for it.
            var current = _present.Param;
            if (current.OnClickAction != null)
                current.OnClickAction(1);

            if (current.OnClickAction_1 != null)
                current.OnClickAction_1(1, current.Params);
            // Param is cleared on cancel but not on confirm, unless a callback already set a new one.
            if (_present.Param != current)
                return;
            _present.Param = null;
            this.Close();
        }

        /// <summary>
        /// Builds the tip from the presenter's Param on each open. Every window and button group is
        /// hidden first so nothing from the previous tip remains, then exactly one of four layouts
        /// is built according to param.Type.
        /// </summary>
        void Init()
        {  
            _root.Window2.SetActive(false);
            _root.Window1.SetActive(false);
            _root.objs[0].SetActive(false);
            _root.objs[1].SetActive(false);

            var param = _present.Param;
            // A null or empty TitleKey falls back to a fixed title key.
            if (!string.IsNullOrEmpty(param.TitleKey))
            {
                _root.Title.SetText(param.TitleKey);
            }
            else
            {
                _root.Title.SetText("start_1");
            }
            // Button labels are reset to their default keys on every open, so custom keys from an
            // earlier dialog do not carry over; only the confirm/cancel branch replaces them.
            _root.DialogCancelBtText.SetText("common_14");
            _root.DialogConfirmBtText2.SetText("common_13");
            if (param != null)
            {
                Image bk1 = _root.DialogConfirmBt1.GetComponent<Image>();
                Image bk2 = _root.DialogConfirmBt2.GetComponent<Image>();
                Image bk3 = _root.DialogCancelBt.GetComponent<Image>();
                // LeftBtColor styles the cancel button and RightBtColor styles both confirm
                // buttons. Default clears overrideSprite so the Image's own sprite shows, and a
                // value outside these cases leaves the previous override in place.
                switch (param.LeftBtColor)
                {
                    case ButtonColor.Default:
                        bk3.overrideSprite = null;
                        break;
                    case ButtonColor.Red:
                        bk3.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_bt004");
                        break;
                    case ButtonColor.Green:
                        bk3.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_bt002");
                        break;
                    case ButtonColor.Yellow:
                        bk3.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_bt005");
                        break;
                }
                switch (param.RightBtColor)
                {
                    case ButtonColor.Default:
                        bk1.overrideSprite = null;
                        bk2.overrideSprite = null;
                        break;
                    case ButtonColor.Red:
                        bk1.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_bt004");
                        bk2.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_bt004");
                        break;
                    case ButtonColor.Green:
                        bk1.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_bt002");
                        bk2.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_bt002");
                        break;
                    case ButtonColor.Yellow:
                        bk1.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_bt005");
                        bk2.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_bt005");
                        break;
                }
            }
            if (param.Type == TipsType.Default)
            {
                if (param != null)
                {
                    // A toast that is still playing is jumped to its end, which runs its
                    // OnComplete and destroys its clone before the new one is built.
                    if (_sequence1 != null && TweenExtensions.IsPlaying(_sequence1))
                    {
                        TweenExtensions.Complete(_sequence1);
                    }
                    _sequence1 = DOTween.Sequence();
                    var tipItem = GameObject.Instantiate(_root.Window1);
                    tipItem.SetActive(true);
                    tipItem.transform.SetParent(_root.Window1.transform.parent, false);
                    tipItem.transform.localScale = Vector3.one;
                    var txt = tipItem.GetComponentInChildren<Text>();
                    // With DirectShow the key is shown as raw text, passed through string.Format
                    // when there are arguments; otherwise it goes through the Text SetText and
                    // Format extensions. Here Formats must also be non-empty to take the format
                    // path.
                    if (param.Formats != null && param.Formats.Length > 0)
                    {
                        if (param.DirectShow)
                        {
                            txt.text = string.Format(param.Key, param.Formats);
                        }
                        else
                        {
                            txt.Format(param.Key, param.Formats);
                        }
                    }
                    else
                    {
                        if (param.DirectShow)
                        {
                            txt.text = param.Key;
                        }
                        else
                        {
                            txt.SetText(param.Key);
                        }
                    }

                    RectTransform rectitem = tipItem.transform as RectTransform;
                    Vector2 size = rectitem.sizeDelta;
                    // Height follows the wrapped text plus 46 units of padding: a preferred height
                    // of 30 gives 76.
                    size.y = txt.preferredHeight + 46;
                    rectitem.sizeDelta = size;

                    // Holds for 1.5 s, then over 0.1 s squashes Y to 0.01 while stretching X to 6,
                    // so the toast collapses into a line before it is destroyed.
                    _sequence1.AppendInterval(1.5f);
                    _sequence1.Append(tipItem.transform.DOScaleY(0.01f, 0.1f));
                    _sequence1.Join(tipItem.transform.DOScaleX(6f, 0.1f));
                    _sequence1.OnComplete(() =>
                    {
                        GameObject.Destroy(tipItem);
                        // The end of a toast closes the view unless a dialog window is showing.
                        if (!_root.Window2.activeInHierarchy)
                        {
                            Close();
                        }
                    });
                }
            }
            else if (param.Type == TipsType.DialogWithConfirm)
            {
                if (param != null)
                {
                    // Dialog text takes the format path whenever Formats is non-null, even when it
                    // is empty.
                    if (param.Formats == null)
                    {
                        if (param.DirectShow)
                        {
                            _root.DialogText.text = param.Key;
                        }
                        else
                        {
                            _root.DialogText.SetText(param.Key);
                        }
                    }
                    else
                    {
                        if (param.DirectShow)
                        {
                            _root.DialogText.text = string.Format(param.Key, param.Formats);
                        }
                        else
                        {
                            _root.DialogText.Format(param.Key, param.Formats);
                        }

                    }
                }
                _root.Window2.SetActive(true);
                // objs[0] is the single-button group for this type, and objs[1] is the
                // confirm/cancel group used below.
                _root.objs[0].SetActive(true);
            }
            else if (param.Type == TipsType.DialogWithConfirmCancel)
            {
                if (param != null)
                {
                    if (param.Formats == null)
                    {
                        if (param.DirectShow)
                        {
                            _root.DialogText.text = param.Key;
                        }
                        else
                        {
                            _root.DialogText.SetText(param.Key);
                        }
                    }
                    else
                    {
                        if (param.DirectShow)
                        {
                            _root.DialogText.text = string.Format(param.Key, param.Formats);
                        }
                        else
                        {
                            _root.DialogText.Format(param.Key, param.Formats);
                        }

                    }


                    // Custom button keys replace the defaults set above only when they are
                    // non-empty.
                    if (!string.IsNullOrEmpty(param.LeftBtnKey))
                    {
                        _root.DialogCancelBtText.SetText(param.LeftBtnKey);
                    }
                    if (!string.IsNullOrEmpty(param.RightBtnKey))
                    {
                        _root.DialogConfirmBtText2.SetText(param.RightBtnKey);
                    }
                }
                _root.Window2.SetActive(true);
                _root.objs[1].SetActive(true);
            }
            else
            {
                // Any other type clones FloatText at its position and counts the clone, so
                // overlapping floats keep the view open until the last one ends.
                ++_count;
                _sequence = DOTween.Sequence();
                var item = Object.Instantiate(_root.FloatText);
                item.transform.SetParent(_root.transform, false);
                item.transform.localScale = Vector3.one;
                item.transform.position = _root.FloatText.transform.position;

                if (param != null)
                {
                    if (param.Formats == null)
                    {
                        if (param.DirectShow)
                        {
                            item.text = param.Key;
                        }
                        else
                        {
                            item.SetText(param.Key);
                        }
                    }
                    else
                    {
                        if (param.DirectShow)
                        {
                            item.text = string.Format(param.Key, param.Formats);
                        }
                        else
                        {
                            item.Format(param.Key, param.Formats);
                        }

                    }

                }

                var localpos = item.transform.localPosition;
                // Timeline: a 0.8 s hold, then a 100-unit move in Direction over 0.6 s. The 1.2 s
                // fade is joined to the move, so it starts at 0.8 s and the text is gone at 2.0 s.
                _sequence.AppendInterval(0.8f);
                
                switch (param.Direction)
                {
                    case FloatTextDir.Up:
                        _sequence.Append(item.transform.DOLocalMoveY(100, 0.6f));
                        break;
                    case FloatTextDir.Down:
                        _sequence.Append(item.transform.DOLocalMoveY(-100, 0.6f));
                        break;
                    case FloatTextDir.Left:
                        _sequence.Append(item.transform.DOLocalMoveX(-100, 0.6f));
                        break;
                    case FloatTextDir.Right:
                        _sequence.Append(item.transform.DOLocalMoveX(100,0.6f));
                        break;                                    
                }
                _sequence.Join(item.DOFade(0, 1.2f).OnComplete(() =>
                {
                    // The clone is destroyed and the count decremented when the fade ends, not
                    // when the move ends.
                    GameObject.Destroy(item.gameObject);
                    OnFloatTextFinished();
                }));
            }
        }

        /// <summary>
        /// Closes once no floating text remains and no dialog window is active, so an open dialog
        /// outlives any floats spawned alongside it.
        /// </summary>
        void OnFloatTextFinished()
        {
            --_count;
            if (_count <= 0 && !_root.Window2.activeInHierarchy)
            {
                Close();
            }
        }
    }
}
