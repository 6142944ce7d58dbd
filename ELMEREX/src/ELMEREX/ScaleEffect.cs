/*
 * Drives two guide effects on a UI element. Play starts either a one-off entrance followed by an
 * endless 1.0–1.1 scale pulse, run from Update, or a move tween that loops between From and To.
 * OnEnterComplete arms the flags that Update reads each frame, and OnMoveComplete restarts the
 * move until ResetAnim sets _stop. ResetAnim stops both effects: it halts the pulse, restores unit
 * scale and kills any move tween.
 */
using UnityEngine;
using DG.Tweening;

namespace ELMEREX
{
    public class ScaleEffect:MonoBehaviour
    {
        public enum EffType
        {
            Hand,
            Circle
        }

        public EffType Type;
        /// <summary>
        /// Holds only the RotationGuide move tween, so that OnMoveComplete can replay it and
        /// ResetAnim can kill it.
        /// </summary>
        Tweener _tweener;
        bool _start;
        bool _flag1;
        bool _flag2;
		bool _stop;
        RectTransform _rt;
        /// <summary>
        /// The current pulse scale, kept between 1 and 1.1. OnEnterComplete does not reset it, so a
        /// replayed pulse continues from wherever the last one stopped.
        /// </summary>
        float _delta=1;
        /// <summary>
        /// The scale change per second. Rising by 0.1 takes about 1/3 s, so one full up-and-down
        /// cycle lasts roughly 0.67 s.
        /// </summary>
        float _speed=0.3f;
		public Vector3 From;
		public Vector3 To;
        void Start()
        {
        }

        public void Play(string name)
        {
            _rt = this.transform as RectTransform;
            switch (name)
            {
                case "GuideEnter":
                    if (Type == EffType.Hand)
                    {
                        // Hand skips the grow-in and starts the pulse after a half-second delay.
                        Invoke("OnEnterComplete", 0.5f);
                        return;
                    }
                    else
                    {
                        // From() makes the tween start at scale 6 and shrink to the current scale
                        // over 0.5 s before the pulse begins.
                        this.transform.DOScale(6f, 0.5f).From().OnComplete(OnEnterComplete);
                    }
                    break;
                case "RotationGuide":
                    _rt.anchoredPosition = From;
                    _tweener = _rt.DOLocalMove(To, 1).OnComplete(OnMoveComplete);
                    break;
            }
			_stop = false;
        }
		
		void OnMoveComplete()
		{
			if(_stop)
				return;
            _rt.anchoredPosition = From;
            // The position is snapped back to From before the replay, so the move repeats from the
            // same start until _stop is set.
            _tweener.Restart(true);
		}
        
        void OnEnterComplete()
        {
            _start = true;
            _flag1 = true;
            _flag2 = false;
        }

        void Update()
        {
            if (_start)
            {
                if (_flag1)
                {
                    _delta += Time.deltaTime*_speed;
                    if (_delta > 1.1f)
                    {
                        _delta = 1.1f;
                        _flag1 = false;
                        _flag2 = true;
                    }
                    this.transform.localScale = new Vector3(_delta, _delta, _delta);
                }
                if (_flag2)
                {
                    _delta -= Time.deltaTime * _speed;
                    if (_delta < 1f)
                    {
                        _delta = 1f;
                        _flag1 = true;
                        _flag2 = false;
                    }
                    this.transform.localScale = new Vector3(_delta, _delta, _delta);
                }
            }
        }
        public void ResetAnim()
        {
			_stop = true;
            _start = false;
            this.transform.localScale = Vector3.one;
            if (_tweener != null)
            {
                _tweener.Kill();
            }
        }
    }
}
