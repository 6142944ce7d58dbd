/*
 * Shared base for the input handlers that turn a drag on a cube face into a layer rotation.
 * Subclasses implement Update, OnBeginDrag and Translate and drive the drag flags and sample
 * points. GetStandDir reads the touched face, asks the rubik instance which way that face stands,
 * and lets one of three lazily created face helpers lock an axis from the samples, which picks the
 * layer. The axis, direction and layer fields stay together so a timed-out drag can be cancelled
 * with the same values.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

namespace ELMEREX
{

    public abstract class BaseInput
    {

        /// <summary>
        /// Axis, direction and layer of the rotation under way. OnTimeOutCancelDrag passes all
        /// three to CancelRotateLayer, and GetStandDir sets the layer once an axis locks.
        /// </summary>
        protected RotateAxis _ra;
        protected RotateDirection _rd;
        protected RotateLayer _rl;

        protected Camera _cam;

        protected LayerMask _mask;

        protected bool _isInit;

        protected bool _startDetect;
        protected bool _speedDetect;

        /// <summary>
        /// OnCancelDragSuccess clears _dragStart and sets _dragEnd. IsDragging reads _dragStart.
        /// </summary>
        protected bool _dragStart;
        protected bool _dragEnd;

        protected float _currentRotAngle;

        protected Vector3 _startDragPos;
        protected Vector3 _lastFramePos;

        protected bool _sendCancelDrag;

        protected InputType _InputType;

        protected GameObject _targetFace;

        protected CubeMono _cubeMono;

        protected TopRubikFace _topRubikFace;
        protected LeftRubikFace _leftRubikFace;
        protected RightRubikFace _rightRubikFace;

        protected StandDirection _standdir;

        protected BattleBase _battle;

        protected float _startDragTime;
        /// <summary>
        /// Pointer positions gathered during a drag; GetStandDir passes them to LockAxis to pick
        /// the rotation axis.
        /// </summary>
        protected List<Vector3> _samplePoints = new List<Vector3>();

        protected float _dragThreshold = 5f;
        protected TipsPresent _tipsP;

        public BaseInput(Camera cam, BattleBase bt, LayerMask mask)
        {

            _mask = mask;
            _cam = cam;

            _battle = bt;
        }

        public InputType INType
        {
            get { return _InputType; }
        }

        protected float _rotSpeed
        {
            get
            {

                return Data.Constant.rot_speed;
            }
        }

        protected float _rotThreshold
        {
            get
            {
                return Data.Constant.rot_threshold;
            }
        }

        public CubeMono CubeMono
        {
            get
            {
                return _cubeMono;
            }
        }

        protected int _sampleCount
        {
            get
            {
                return Data.Constant.rot_sample_count;
            }
        }

        public bool IsDragging
        {
            get
            {
                // Stays true after the drag ends for as long as the cube instance reports it is
                // still rotating.
                return _dragStart || RubikMgr.Instance.RubikInstance.IsRotating();
            }
        }

        protected StandDirection GetStandDir()
        {
            StandDirection dir = StandDirection.X_Minus;
            int faceId = 0;
            // Face objects are expected to be named face_<number>, so face_7 gives id 7. If the
            // rest is not an integer, the method does no work and returns X_Minus.
            string faceName = _targetFace.name.Replace("face_", string.Empty);
            if (int.TryParse(faceName, out faceId))
            {
                _cubeMono.UpdateWhenClickFace(faceId);
                dir = RubikMgr.Instance.RubikInstance.GetLayerStandDirection(faceId);

                switch (dir)
                {
                    case StandDirection.Y_Plus:

                        if (_topRubikFace == null)
                        {

                            _topRubikFace = new TopRubikFace();

                        }

                        // Init runs on every call, not only on creation, so the helper always
                        // works with the current cube and camera.
                        _topRubikFace.Init(_cubeMono, _cam);

                        // If no axis locks from the samples, _rl keeps its earlier value.
                        if (_topRubikFace.LockAxis(_samplePoints))
                        {
                            _rl = _cubeMono.GetAxisLayer(_topRubikFace.LockedRotateAxis);
                        }

                        break;

                    case StandDirection.X_Minus:


                        if (_leftRubikFace == null)
                        {

                            _leftRubikFace = new LeftRubikFace();

                        }

                        _leftRubikFace.Init(_cubeMono, _cam);

                        if (_leftRubikFace.LockAxis(_samplePoints))
                        {
                            _rl = _cubeMono.GetAxisLayer(_leftRubikFace.LockedRotateAxis);
                        }

                        break;

                    case StandDirection.Z_Minus:


                        if (_rightRubikFace == null)
                        {

                            _rightRubikFace = new RightRubikFace();

                        }

                        _rightRubikFace.Init(_cubeMono, _cam);

                        if (_rightRubikFace.LockAxis(_samplePoints))
                        {
                            _rl = _cubeMono.GetAxisLayer(_rightRubikFace.LockedRotateAxis);
                        }

                        break;
                    // Stand directions other than these three leave _rl and the helpers untouched,
                    // but the direction is still returned.
                    default:
                        break;
                }

            }

            return dir;

        }

        public abstract void Update(float delta);

        protected abstract void OnBeginDrag();
        protected virtual void OnDrag(Vector2 delta) { }
        protected virtual void OnEndDrag(bool forceConfirm = false) { }

        protected virtual void StartDetect() { }
        protected virtual void SpeedDetect() { }

        protected abstract void Translate(float angle);

        /// <summary>
        /// Cancels with whatever axis, direction and layer are stored at the time, so these must
        /// still describe the rotation being undone.
        /// </summary>
        protected virtual void OnTimeOutCancelDrag()
        {

            RubikMgr.Instance.RubikInstance.CancelRotateLayer(_ra, _rd, _rl);

        }

        /// <summary>
        /// Resets the drag so the next press starts fresh: detection stops, no drag is active and
        /// the end flag is set.
        /// </summary>
        public virtual void OnCancelDragSuccess()
        {
            _startDetect = false;
            _dragStart = false;
            _dragEnd = true;
        }

        protected bool IsForbidenStage()
        {

          // True for the setup, transition and closing stages. NewTurn, EventJudge, StageStart,
          // TurnEnd and any other value give false.
          bool bFlag = _battle.TM.GameStage == global::GameStage.None ||
               _battle.TM.GameStage == global::GameStage.Loading ||
               _battle.TM.GameStage == global::GameStage.Transition ||
               _battle.TM.GameStage == global::GameStage.Prepare ||
               _battle.TM.GameStage == global::GameStage.StagePrefinish ||
               _battle.TM.GameStage == global::GameStage.StageEnd ||
               _battle.TM.GameStage == global::GameStage.Over;

          return bFlag;
        }

        protected virtual void HandleKeyDown()
        {



        }

        protected virtual void OnDown()
        {

        }

        protected virtual void OnUp()
        {

        }

        virtual public void ShowDebugInfo()
        {

        }

        virtual public void OnDestroy()
        {

        }

        virtual public void ClearEffect()
        {

        }

        public override string ToString()
        {
            return "InputM";
        }
    }
}
