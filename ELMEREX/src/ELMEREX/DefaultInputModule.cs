/*
 * Turns mouse presses and drags into layer rotations of the cube during a battle, and draws or
 * clears two kinds of solution effects. Update gates each frame on battle readiness, turn and
 * stage, then runs StartDetect, which samples the pointer and, once the press has moved far
 * enough, starts a drag that OnDrag turns into an axis, a direction and an angle. Depending on
 * settings, a drag either advances the layer a little at a time through Translate or is confirmed
 * at once through SpeedDetect, and OnEndDrag commits or cancels it. OnDown must set _startDetect
 * and _startDragPos before StartDetect does anything, and OnUp either ends the drag or treats the
 * press as a click that selects a cube. The flags _startDetect, _dragStart, _dragEnd and
 * _speedDetect, together with _ra, _rd, _rl and _currentRotAngle, are shared by all these steps.
 */
using static Data;
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
    /// <summary>
    /// 默认输入模块
    /// </summary>
    public class DefaultInputModule : BaseInput
    {
        /// <summary>
        /// Objects spawned for the first solution effect; CancelSolution1 destroys every entry
        /// through ResourceManager and empties the list.
        /// </summary>
        private List<GameObject> _cache = new List<GameObject>();
        private int _selectCube = -1;
        /// <summary>
        /// Candidate rotation axes, each with the face it belongs to; ApplySolution2 takes the
        /// entry at position _ind in enumeration order.
        /// </summary>
        private Dictionary<RotateAxis, Face> _axises = new Dictionary<RotateAxis, Face>();
        private int _selectFace = -1;
        /// <summary>
        /// World-space axis whose screen projection OnDrag compares with the pointer movement;
        /// OnBeginDrag resets it to zero for each new drag.
        /// </summary>
        private Vector3 DragAxis = Vector3.zero;
        private SettingPresent _settingP;
        /// <summary>
        /// Position in _axises that ApplySolution2 selects; if it is past the end, the last entry
        /// enumerated stays selected.
        /// </summary>
        private int _ind = 0;

        /// <summary>
        /// layer effect
        /// </summary>
        private GameObject _layer;

        /// <summary>
        /// arrow effect
        /// </summary>
        private GameObject _arrow;

        /// <summary>
        /// Pointer speed along the drag axis in screen units per second, computed in OnDrag and
        /// compared with the quick-confirm speed.
        /// </summary>
        private float _dragSpeed;
        /// <summary>
        /// Seconds between the last two accepted pointer samples, or since the press when a drag
        /// has just begun; OnDrag divides by it to get _dragSpeed.
        /// </summary>
        private float _deltaTime;
        private float _lastTime;

        /// <summary>
        /// Sets the input type and fetches the settings and tips presenters by key; the tips
        /// presenter is used to show the reason a rotation is refused.
        /// </summary>
        public DefaultInputModule(Camera cam, BattleBase bt, LayerMask mask) : base(cam, bt, mask)
        {
            _InputType = InputType.Default;
            _settingP = PresenterMgr.Instance.GetPresenter<SettingPresent>("setting");
            _tipsP = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
        }

        /// <summary>
        /// Pixel distance the pointer must travel from the press point before a drag starts, scaled
        /// with resolution; for example a threshold of 20 at SizeRatio 1.5 gives 30, so a delta of
        /// (20, 25), squared length 1025, passes the squared limit 900.
        /// </summary>
        private float DragThreshold
        {
            get
            {
                return Constant.rot_start_threshold * ResolutionMgr.SizeRatio;
            }
        }

        /// <summary>
        /// update each frame.
        /// </summary>
        /// <param name="dt"></param>
        public override void Update(float dt)
        {
            //战斗数据未准备完毕
            if (!BattleManager.Instance.battleReady)
            {
                return;
            }

            // On the player's own turn, the finishing stages stop all input; on another player's
            // turn the solution effects are cleared but input handling still continues to the
            // forbidden-stage check.
            if (_battle.TM.IsMyTurn())
            {
                if (_battle.TM.GameStage == GameStage.StagePrefinish || _battle.TM.GameStage == GameStage.StageEnd)
                {
                    // _sendCancelDrag makes the timeout cancel fire only once per drag;
                    // OnBeginDrag clears it again when the next drag starts.
                    if (_dragStart && !_sendCancelDrag)
                    {
                        _sendCancelDrag = true;
                        this.OnTimeOutCancelDrag();
                    }
                    _startDetect = false;
                    _dragStart = false;
                    _dragEnd = true;
                    return;
                }
            }
            else
            {
                CancelAllSolution();
            }

            if (IsForbidenStage())
            {
                return;
            }
            // Detection runs before the button events, so the current frame's movement is applied
            // to a drag before a release in the same frame ends it.
            StartDetect();
            if (Input.GetMouseButtonUp(0))
            {
                OnUp();
            }
            if (Input.GetMouseButtonDown(0))
            {
                OnDown();
            }
        }

        /// <summary>
        /// 默认输入的开始探测
        /// </summary>
        protected override void StartDetect()
        {
            // The base call runs first and may change the detection flags, which is why
            // _startDetect is only read after it.
            base.StartDetect();
            //没有开启
            if (!_startDetect)
            {
                return;
            }
            // While an attack or skill command effect is active, no sampling happens, so no drag
            // can start or continue.
            if (CommandEffectMgr.Instance.HasAttackOrSkill())
            {
                return;
            }
            Vector3 dragDir = Vector3.zero;
            Vector3 delta = Vector3.zero;
            _lastFramePos = Input.mousePosition;
            // The first call after a press only records the time; later calls add a sample only
            // when the pointer has moved more than sqrt(0.1), about 0.32 pixels, since the last
            // one.
            if (_samplePoints.Count < 1)
            {
                _lastTime = Time.realtimeSinceStartup;
                _samplePoints.Add(Input.mousePosition);
            }
            else
            {
                Vector3 curPos = Input.mousePosition;
                Vector3 dir = curPos - _samplePoints[_samplePoints.Count - 1];
                // When the pointer has not moved enough, delta and dragDir stay zero, so the
                // threshold test below fails and OnDrag returns at once; still frames therefore
                // never advance the rotation.
                if (dir.sqrMagnitude > 0.1f)
                {
                    _deltaTime = Time.realtimeSinceStartup - _lastTime;
                    _lastTime = Time.realtimeSinceStartup;
                    _samplePoints.Add(Input.mousePosition);
                    dragDir = dir;
                    // delta is measured from the press point, while dragDir is only the step since
                    // the previous sample; the first is used to decide when a drag starts and the
                    // second to drive it afterwards.
                    delta = Input.mousePosition - _startDragPos;
                }
            }
            if (!_dragStart)
            {
                if (delta.sqrMagnitude > DragThreshold * DragThreshold)
                {
                    //先进行判断开始前检查该面能否旋转
                    string result = _battle.IsRotationAwailable();
                    // An empty or null result from IsRotationAwailable means rotation is allowed;
                    // any other string is a tip to show, and only when no tip view is open
                    // already, so repeated frames do not stack tips.
                    if (string.IsNullOrEmpty(result))
                    {
                        InputMgr.Instance.StartLocalRotate();
                        _dragEnd = false;
                        _dragStart = true;
                        OnBeginDrag();
                    }
                    else
                    {
                        if (!_tipsP.HasOpenView())
                        {
                            _tipsP.ShowTip(result);
                        }
                    }
                    // On the frame a drag begins, _deltaTime is reset to the time since the press
                    // and the whole travel from the press point is fed to OnDrag, so the first
                    // speed is an average over the entire gesture so far.
                    if (_dragStart)
                    {
                        _deltaTime = Time.realtimeSinceStartup - _startDragTime;
                        OnDrag(new Vector2(delta.x, delta.y));
                    }
                }
            }
            else
            {
                OnDrag(new Vector2(dragDir.x, dragDir.y));
            }
        }

        /// <summary>
        /// Quick-rotation path: it confirms a full turn in one step instead of following the
        /// pointer.
        /// </summary>
        protected override void SpeedDetect()
        {
            base.SpeedDetect();
            if (!_speedDetect)
            {
                return;
            }
            // When the drag has not started yet, axis and direction are worked out here from the
            // total travel since the press, using the face calculator for the player's stand
            // direction; when called from OnDrag, the values OnDrag just set are kept.
            if (!_dragStart)
            {
                _standdir = GetStandDir();
                Vector3 delta = Input.mousePosition - _startDragPos;
                switch (_standdir)
                {
                    case StandDirection.Y_Plus:
                        int[] params1 = _topRubikFace.Caculate(delta);
                        _ra = (RotateAxis)params1[0];
                        _rd = (RotateDirection)params1[1];
                        break;

                    case StandDirection.X_Minus:
                        int[] params2 = _leftRubikFace.Caculate(delta);
                        _ra = (RotateAxis)params2[0];
                        _rd = (RotateDirection)params2[1];
                        break;

                    case StandDirection.Z_Minus:
                        int[] params3 = _rightRubikFace.Caculate(delta);
                        _ra = (RotateAxis)params3[0];
                        _rd = (RotateDirection)params3[1];
                        break;

                    // Stand directions other than the three handled leave the rotation unconfirmed
                    // and return without calling OnEndDrag.
                    default:
                        return;
                }
            }
            OnEndDrag(true);
        }

        /// <summary>
        /// 默认输入模式 当开始拖拽 处理
        /// </summary>
        protected override void OnBeginDrag()
        {
            // Each drag starts from an angle of zero and an empty axis, and reads the stand
            // direction once; OnDrag then relies on _standdir until the drag ends.
            _sendCancelDrag = false;
            _currentRotAngle = 0;
            DragAxis = Vector3.zero;
            _standdir = GetStandDir();
        }

        /// <summary>
        /// 拖拽中
        /// </summary>
        /// <param name="delta"></param>
        protected override void OnDrag(Vector2 delta)
        {
            // Steps shorter than 0.001 are ignored, so zero vectors from frames without movement
            // never reach the normalizations and the division below.
            if (delta.magnitude < 0.001f)
            {
                return;
            }

            // The face calculator chosen by stand direction maps the screen delta to an axis and a
            // direction; the same mapping is repeated on every step, so the axis and direction can
            // change while the drag is in progress.
            switch (_standdir)
            {
                case StandDirection.Y_Plus:
                    int[] params1 = _topRubikFace.Caculate(delta);
                    _ra = (RotateAxis)params1[0];
                    _rd = (RotateDirection)params1[1];
                    break;

                case StandDirection.X_Minus:
                    int[] params2 = _leftRubikFace.Caculate(delta);
                    _ra = (RotateAxis)params2[0];
                    _rd = (RotateDirection)params2[1];
                    break;

                case StandDirection.Z_Minus:
                    int[] params3 = _rightRubikFace.Caculate(delta);
                    _ra = (RotateAxis)params3[0];
                    _rd = (RotateDirection)params3[1];
                    break;

                default:
                    return;
            }
            Vector3 tmpVector3 = Vector3.zero;

            Vector3 refVector3 = Vector3.zero;

            // Each axis and direction pair picks one world axis, whose screen projection is the
            // direction a drag should follow; for the X and Z axes the choice also depends on
            // whether the selected face equals the player's stand.
            if (_ra == RotateAxis.X)
            {
                if (_rd == RotateDirection.ClockWise)
                {
                    if (RubikMgr.Instance.RubikInstance.PlayerStand == _selectFace)
                    {
                        DragAxis = Vector3.back;
                        refVector3 = (_cam.WorldToScreenPoint(Vector3.back) - _cam.WorldToScreenPoint(Vector3.zero));

                    }
                    else
                    {
                        DragAxis = Vector3.down;
                        refVector3 = _cam.WorldToScreenPoint(Vector3.down) - _cam.WorldToScreenPoint(Vector3.zero);
                    }
                }
                else
                {
                    if (RubikMgr.Instance.RubikInstance.PlayerStand == _selectFace)
                    {
                        DragAxis = Vector3.forward;
                        refVector3 = (_cam.WorldToScreenPoint(Vector3.forward) - _cam.WorldToScreenPoint(Vector3.zero));

                    }
                    else
                    {
                        DragAxis = Vector3.up;
                        refVector3 = _cam.WorldToScreenPoint(Vector3.up) - _cam.WorldToScreenPoint(Vector3.zero);
                    }
                }
            }
            if (_ra == RotateAxis.Y)
            {
                if (_rd == RotateDirection.AntiClock)
                {
                    // For the Y axis the pairs (stand 0, face 1), (stand 1, face 2) and (stand 2,
                    // face 0) take the left or right axis, and every other pair takes the forward
                    // or back axis.
                    if ((RubikMgr.Instance.RubikInstance.PlayerStand == 0 && _selectFace == 1) ||
                        (RubikMgr.Instance.RubikInstance.PlayerStand == 1 && _selectFace == 2) ||
                        (RubikMgr.Instance.RubikInstance.PlayerStand == 2 && _selectFace == 0))
                    {
                        DragAxis = Vector3.left;
                        refVector3 = _cam.WorldToScreenPoint(Vector3.left) - _cam.WorldToScreenPoint(Vector3.zero);
                    }
                    else
                    {
                        DragAxis = Vector3.forward;
                        refVector3 = _cam.WorldToScreenPoint(Vector3.forward) - _cam.WorldToScreenPoint(Vector3.zero);
                    }
                }
                else
                {
                    if ((RubikMgr.Instance.RubikInstance.PlayerStand == 0 && _selectFace == 1) ||
                        (RubikMgr.Instance.RubikInstance.PlayerStand == 1 && _selectFace == 2) ||
                        (RubikMgr.Instance.RubikInstance.PlayerStand == 2 && _selectFace == 0))
                    {
                        DragAxis = Vector3.right;
                        refVector3 = (_cam.WorldToScreenPoint(Vector3.right) - _cam.WorldToScreenPoint(Vector3.zero));
                    }
                    else
                    {
                        DragAxis = Vector3.back;
                        refVector3 = (_cam.WorldToScreenPoint(Vector3.back) - _cam.WorldToScreenPoint(Vector3.zero));
                    }
                }
            }
            if (_ra == RotateAxis.Z)
            {
                if (_rd == RotateDirection.ClockWise)
                {
                    if (RubikMgr.Instance.RubikInstance.PlayerStand == _selectFace)
                    {
                        DragAxis = Vector3.right;
                        refVector3 = _cam.WorldToScreenPoint(Vector3.right) - _cam.WorldToScreenPoint(Vector3.zero);
                    }
                    else
                    {
                        DragAxis = Vector3.up;
                        refVector3 = _cam.WorldToScreenPoint(Vector3.up) - _cam.WorldToScreenPoint(Vector3.zero);
                    }
                }
                else
                {
                    if (RubikMgr.Instance.RubikInstance.PlayerStand == _selectFace)
                    {
                        DragAxis = Vector3.left;
                        refVector3 = (_cam.WorldToScreenPoint(Vector3.left) - _cam.WorldToScreenPoint(Vector3.zero));
                    }
                    else
                    {
                        DragAxis = Vector3.down;
                        refVector3 = (_cam.WorldToScreenPoint(Vector3.down) - _cam.WorldToScreenPoint(Vector3.zero));
                    }
                }
            }
            // rightAxis is the world axis of the layer being turned, used to rotate DragAxis by
            // the angle accumulated so far.
            Vector3 rightAxis = Vector3.zero;
            if (_ra == RotateAxis.X)
            {
                rightAxis = Vector3.right;
            }
            if (_ra == RotateAxis.Y)
            {
                rightAxis = Vector3.up;
            }
            if (_ra == RotateAxis.Z)
            {
                rightAxis = Vector3.forward;
            }
            // Quaternion.AngleAxis takes degrees, so _currentRotAngle is treated as degrees here;
            // refVector3 keeps the unturned projection, and both are compared below.
            DragAxis = Quaternion.AngleAxis(-_currentRotAngle, rightAxis) * DragAxis;

            // Projects the axis onto the screen by the difference between the screen positions of
            // its tip and of the origin.
            tmpVector3 = _cam.WorldToScreenPoint(DragAxis) - _cam.WorldToScreenPoint(Vector3.zero);

            Vector2 a = new Vector2(tmpVector3.x, tmpVector3.y);
            float dotValue1 = Vector2.Dot(a.normalized, delta.normalized);


            Vector2 b = new Vector2(refVector3.x, refVector3.y);
            float dotValue2 = Vector2.Dot(b.normalized, delta.normalized);

            // For speed, whichever of the two projections lines up better with the movement in
            // absolute terms is used; for example dots of 0.4 and -0.7 give -0.7.
            float dotValue = Mathf.Abs(dotValue1) > Mathf.Abs(dotValue2) ? dotValue1 : dotValue2;

            // Example: a step of 10 pixels, a dot of 0.8 and 0.02 seconds give a speed of 10 * 0.8
            // / 0.02 = 400.
            _dragSpeed = delta.magnitude * Mathf.Abs(dotValue) / _deltaTime;

            // The layer spin speed grows with how far the confirm speed is exceeded: a drag at
            // twice that speed gives 2 * 280 = 560.
            if (_speedDetect && _dragSpeed > Constant.confirm_speed * ResolutionMgr.SizeRatio)
            {
                Layer.SetRotateSpeed((_dragSpeed / (Constant.confirm_speed * ResolutionMgr.SizeRatio)) * 280);
                SpeedDetect();
            }
            else
            {
                // With the rotated axis only, movements whose alignment is below rot_error_factor
                // percent are dropped; for example a factor of 30 gives 0.3, so a dot of 0.25
                // becomes zero and Translate returns without turning.
                float falpha = Constant.rot_error_factor / 100.0f;
                if (Mathf.Abs(dotValue1) < falpha)
                {
                    dotValue1 = 0;
                }
                // The signed length along the axis, times _rotSpeed, is the angle step, so
                // dragging backwards along the axis gives a negative step.
                float dragLen = delta.magnitude * dotValue1;
                Translate(dragLen * this._rotSpeed);
            }
        }

        /// <summary>
        /// 默认输入模式 当结束拖拽 处理
        /// </summary>
        protected override void OnEndDrag(bool forceConfirm = false)
        {
            // A forced confirm checks again that rotation is allowed; when it is not, the tip is
            // shown and the method returns before the drag flags are reset.
            if (forceConfirm)
            {
                string result = _battle.IsRotationAwailable();
                if (!string.IsNullOrEmpty(result))
                {
                    BaseView view = _tipsP.GetView("tips");
                    if (!_tipsP.HasOpenView())
                    {
                        _tipsP.ShowTip(result);
                    }
                    return;
                }
            }
            int angle = 0;
            // A normal release below the angle threshold cancels the partial turn; any forced
            // confirm, or a release at or beyond the threshold, commits the rotation instead.
            if (Mathf.Abs(_currentRotAngle) < _rotThreshold && (!forceConfirm))
            {
                RubikMgr.Instance.RubikInstance.CancelRotateLayer(_ra, _rd, _rl);
            }
            else
            {
                this.CancelSolution2();
                // The angle is passed as thousandths: 12.3456 becomes 12345, truncated toward zero
                // by the int cast.
                angle = (int)(_currentRotAngle * 1000);
                // A forced confirm always passes an angle of 0 instead of the accumulated one.
                if (forceConfirm)
                {
                    angle = 0;
                    RubikMgr.Instance.RubikInstance.RotateLayer(this._ra, this._rd, this._rl, angle);
                    //在清除之前魔方的音效
                    SoundMgr.Instance.StopEff(40003);
                    SoundMgr.Instance.PlaySoundEffect(40006);                    
                }
                else
                {
                    RubikMgr.Instance.RubikInstance.RotateLayer(this._ra, this._rd, this._rl, angle);
                    //在清除之前魔方的音效
                    SoundMgr.Instance.StopEff(40003);
                    //转动结束的音效
                    SoundMgr.Instance.PlaySoundEffect(40006);

                }
            }

            // All the drag flags are cleared, so the next rotation needs a new press through
            // OnDown.
            _startDetect = false;
            _dragStart = false;
            _dragEnd = true;
            _speedDetect = false;
        }

        /// <summary>
        /// 平移
        /// </summary>
        /// <param name="angle"></param>
        protected override void Translate(float angle)
        {
            // Steps of 0.01 or less in absolute value are ignored, which also covers the zeroed
            // steps from OnDrag.
            if (Mathf.Abs(angle) <= 0.01f)
            {
                return;
            }
            // The turning sound starts only for positive steps and only when neither of the two
            // rotation sounds is already playing.
            if (angle > 0.01f && !SoundMgr.Instance.IsPlaying(40003) && !SoundMgr.Instance.IsPlaying(40006))
            {
                SoundMgr.Instance.PlaySoundEffect(40003);
            }


            // With judge type 0, the first step taken after the accumulated angle has reached
            // _rotThreshold is added and then ends the drag at once, so the layer is committed
            // without waiting for the release.
            if (Data.Setting.RotThresholdJugeType == 0)
            {
                // The step that finally reaches the threshold is not passed to RotateLayerAngle;
                // it only increases _currentRotAngle, which OnEndDrag then commits.
                if (Mathf.Abs(_currentRotAngle) >= _rotThreshold)
                {
                    float direction = _rd == RotateDirection.ClockWise ? 1 : -1;
                    _currentRotAngle += angle * direction;
                    this.OnEndDrag();
                }
                else
                {
                    // Clockwise adds the step and anticlockwise subtracts it, while
                    // RotateLayerAngle gets the unsigned step together with _rd.
                    float direction = _rd == RotateDirection.ClockWise ? 1 : -1;
                    _currentRotAngle += angle * direction;
                    RubikMgr.Instance.RubikInstance.RotateLayerAngle(_ra, _rd, _rl, (int)(angle * 1000));
                }
            }
            else
            {
                // Any other judge type never ends the drag from here; the rotation is decided only
                // on release through OnUp and OnEndDrag.
                float direction = _rd == RotateDirection.ClockWise ? 1 : -1;
                _currentRotAngle += angle * direction;
                RubikMgr.Instance.RubikInstance.RotateLayerAngle(_ra, _rd, _rl, (int)(angle * 1000));
            }
        }

        
        #region 点击
        protected override void HandleKeyDown()
        {
        }

        /// <summary>
        /// 当鼠标按下
        /// </summary>
        protected override void OnDown()
        {
            // _targetFace is cleared first, so a press that misses or returns early cannot match
            // it later in OnUp.
            _targetFace = null;
            //非玩家回合 直接返回
            if (!_battle.TM.IsMyTurn())
            {
                return;
            }

            //点击到UI界面上了 不检测
            if (GameUtil.IsPointerOverUIObject())
            {
                return;
            }
            Ray ray = _cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, _mask))
            {
                // The face index is read from the collider's object name after removing "face_",
                // so "face_3" gives 3; a name that is not a number only logs and leaves detection
                // off.
                string facename = hitInfo.collider.gameObject.name.Replace("face_", string.Empty);
                _targetFace = hitInfo.collider.gameObject;
                int faceIndex = 0;
                if (int.TryParse(facename, out faceIndex))
                {
                    _selectFace = faceIndex;

                    //开启快速转动检测
                    if (Data.Setting.QuickRot)
                    {
                        _speedDetect = true;
                    }
                    _startDetect = true;
                    _cubeMono = _targetFace.GetComponentInParent<CubeMono>();
                    // Sample history, press point and press time are reset together; StartDetect
                    // measures the drag threshold from _startDragPos and the first speed from
                    // _startDragTime.
                    _samplePoints.Clear();
                    _startDragPos = Input.mousePosition;
                    _samplePoints.Add(Input.mousePosition);
                    _startDragTime = Time.realtimeSinceStartup;
                    bool valid = string.IsNullOrEmpty(_battle.IsRotationAwailable());
                }
                else
                {
                    Debug.Log("面索引解析失败.");
                }
            }
            else
            {
                //取消解法效果
                CancelAllSolution();
            }
            // Any press that passes the turn and UI checks leaves the drag not started, whether or
            // not a face was hit.
            _lastFramePos = Input.mousePosition;
            _dragStart = false;
            _dragEnd = true;
        }

        /// <summary>
        /// 当鼠标抬起
        /// </summary>
        protected override void OnUp()
        {
            // A release always turns off quick detection, and _startDetect is cleared at the end,
            // so no sampling happens until the next press.
            _speedDetect = false;
            if (_dragStart)
            {
                OnEndDrag();
            }
            else
            {
                // Without a drag, the release is treated as a click: a second raycast, with no
                // layer mask, must hit the same object that was pressed.
                bool hitHelper = false;
                Ray ray = _cam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hitInfo;
                if (Physics.Raycast(ray, out hitInfo))
                {
                    hitHelper = hitInfo.collider.gameObject == _targetFace;
                }
                if (hitHelper)
                {
                    // In the prefinish stage a click shows a tip instead of selecting the cube.
                    if (this._battle.TM.GameStage != GameStage.StagePrefinish)
                    {
                        this._battle.OnSelectedCube(hitInfo.collider.gameObject);
                    }
                    else
                    {
                        _tipsP.ShowTip("fgiht_3");
                    }
                }
            }
            _startDetect = false;
        }
        #endregion

        #region 解法效果
        /// <summary>
        /// Destroys the first solution effect's spawned objects; it returns at once when there are
        /// none.
        /// </summary>
        private void CancelSolution1()
        {
            if (_cache.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < _cache.Count; i++)
            {
                ResourceManager.Instance.DestroyGameObject(_cache[i]);
            }
            _cache.Clear();
        }

        private void OnClik(GameObject g)
        {
            // With the first solution setting, the clicked item's source and target layer and
            // index give a rotation; a result with axis None does nothing.
            if (Setting.RSolution1)
            {
                TargetItem targetItem = g.GetComponentInParent<TargetItem>();
                if (targetItem != null)
                {
                    ClientRotateParam p = RubikUtils.GetRotateParam(targetItem.Sourcelayer, targetItem.Sourceindex, targetItem.Targetlayer, targetItem.Targetindex);
                    if (p.axis != RotateAxis.None)
                    {
                        // The rotation is applied with an angle of 0, the sounds are switched, and
                        // the spawned objects are removed.
                        RubikMgr.Instance.RubikInstance.RotateLayer(p.axis, p.direction, p.layer, 0);
                        SoundMgr.Instance.StopEff(40003);
                        //转动结束
                        SoundMgr.Instance.PlaySoundEffect(40006);

                        CancelSolution1();
                    }
                }
            }
            // With the second solution setting, the clicked arrow child's name chooses clockwise
            // or anticlockwise, and the layer held in _ra and _rl is turned, as ApplySolution2
            // leaves them.
            if (Setting.RSolution2)
            {
                if (g.name == "vfx_rotator02_arrow02")
                {
                    _rd = RotateDirection.ClockWise;
                }
                else
                {
                    _rd = RotateDirection.AntiClock;
                }
                CancelSolution2();
                RubikMgr.Instance.RubikInstance.RotateLayer(this._ra, this._rd, this._rl, 0);
                //rotate end
                SoundMgr.Instance.StopEff(40003);
                SoundMgr.Instance.PlaySoundEffect(40006);
            }
        }

        private void CancelSolution2()
        {
            // Returns when the layer effect was never created or is already hidden, so _arrow is
            // only touched once ApplySolution2 has loaded both objects.
            if (_layer == null || !_layer.activeSelf)
            {
                return;
            }
            _layer.SetActive(false);
            _arrow.SetActive(false);
        }

        /// <summary>
        /// 射线检测
        /// </summary>
        /// <returns></returns>
        private bool RaycastCheck()
        {
            // Pointer presses over UI are ignored; otherwise a raycast up to 2000 units with the
            // given mask looks for a SceneObjectClick on the hit object or its children and passes
            // it to OnClik.
            if (!GameUtil.IsPointerOverUIObject())
            {
                RaycastHit hitInfo;
                Ray ray = _cam.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hitInfo, 2000, 8192))
                {
                    SceneObjectClick comp = hitInfo.collider.GetComponentInChildren<SceneObjectClick>();
                    if (comp != null)
                    {
                        OnClik(comp.gameObject);
                        return true;
                    }
                }
            }
            return false;
        }

        private void ApplySolution2()
        {
            // The layer and arrow effects are loaded once and then reused; each of the arrow's
            // first two children is registered as a click target, and these are the objects OnClik
            // tells apart by name.
            if (_layer == null)
            {
                _layer = ResourceManager.Instance.LoadGameObject("effect/vfx_rotator03_layer");
                GoUtils.SetLayer(_layer, 13);
                _arrow = ResourceManager.Instance.LoadGameObject("effect/vfx_rotator03_arrow");
                SceneObjectClick.Get(_arrow.transform.GetChild(0).gameObject, null, 8192);
                SceneObjectClick.Get(_arrow.transform.GetChild(1).gameObject, null, 8192);
                GoUtils.SetLayer(_arrow, 13);
            }

            Face face = null;
            int index = 0;
            // Walks _axises until the position equals _ind, setting face and _ra on each step;
            // _axises must not be empty, because face is dereferenced right after.
            foreach (KeyValuePair<RotateAxis, Face> item in _axises)
            {
                face = item.Value;
                _ra = item.Key;
                if (_ind == index)
                {
                    break;
                }
                index++;
            }

            // The face's stand direction decides which pair of axes is handled; for any other
            // direction, or an axis that direction does not handle, the effects are not moved.
            StandDirection dit = RubikMgr.Instance.RubikInstance.GetLayerStandDirection(face.FaceType);
            _arrow.SetActive(false);
            _layer.SetActive(true);
            _cubeMono.UpdateWhenClickFace(face.FaceType);
            // _rl is the layer of the clicked cube on the chosen axis, and currentCube is that
            // cube's model data, looked up by the clicked object's cube id.
            _rl = _cubeMono.GetAxisLayer(_ra);
            Cube currentCube = RubikMgr.Instance.RubikInstance.GetCubeByCubeId(_cubeMono.CubeID);

            Cube centerCube = null;

            switch (dit)
            {
                case StandDirection.X_Minus:
                    {
                        if (this._ra == RotateAxis.Y)
                        {
                            // Searches the center cubes for the first one whose coordinate on the
                            // rotation axis matches the clicked cube's within 0.01, so the layer
                            // effect is centered on the layer that will turn.
                            for (int i = 0; i < RubikDefine.CenterIndex.Length; i++)
                            {
                                int id = RubikDefine.CenterIndex[i];
                                Cube cube = RubikMgr.Instance.RubikInstance._allCubes[id];
                                if (Mathf.Abs(cube.CenterPos.y - currentCube.CenterPos.y) < 0.01f)
                                {
                                    centerCube = cube;
                                    break;
                                }
                            }
                            if (centerCube != null)
                            {
                                this._layer.transform.position = centerCube.CenterPos;
                                this._layer.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                            }
                            this._arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                            // The arrow moves one unit to the negative side for Layer1 and to the
                            // positive side for Layer2; for any other layer it keeps its previous
                            // position.
                            if (_rl == RotateLayer.Layer1)
                            {
                                this._arrow.transform.position = new Vector3(0f, -1f, 0f);
                            }
                            else if (_rl == RotateLayer.Layer2)
                            {
                                this._arrow.transform.position = new Vector3(0f, 1f, 0f);
                            }
                        }
                        else if (_ra == RotateAxis.Z)
                        {
                            for (int i = 0; i < RubikDefine.CenterIndex.Length; i++)
                            {
                                int id = RubikDefine.CenterIndex[i];
                                Cube cube = RubikMgr.Instance.RubikInstance._allCubes[id];
                                if (Mathf.Abs(cube.CenterPos.z - currentCube.CenterPos.z) < 0.01f)
                                {
                                    centerCube = cube;
                                    break;
                                }
                            }
                            if (centerCube != null)
                            {
                                this._layer.transform.position = centerCube.CenterPos;
                                this._layer.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
                            }
                            this._arrow.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));

                            if (_rl == RotateLayer.Layer1)
                            {
                                this._arrow.transform.position = new Vector3(0f, 0f, -1f);
                            }
                            else if (_rl == RotateLayer.Layer2)
                            {
                                this._arrow.transform.position = new Vector3(0f, 0f, 1f);
                            }
                        }
                        break;
                    }
                case StandDirection.Y_Plus:
                    {
                        if (this._ra == RotateAxis.X)
                        {
                            for (int i = 0; i < RubikDefine.CenterIndex.Length; i++)
                            {
                                int id = RubikDefine.CenterIndex[i];
                                Cube cube = RubikMgr.Instance.RubikInstance._allCubes[id];
                                if (Mathf.Abs(cube.CenterPos.x - currentCube.CenterPos.x) < 0.01f)
                                {
                                    centerCube = cube;
                                    break;
                                }
                            }
                            if (centerCube != null)
                            {
                                this._layer.transform.position = centerCube.CenterPos;
                                this._layer.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                            }
                            this._arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));

                            if (_rl == RotateLayer.Layer1)
                            {
                                this._arrow.transform.position = new Vector3(-1f, 0f, 0f);
                            }
                            else if (_rl == RotateLayer.Layer2)
                            {
                                this._arrow.transform.position = new Vector3(1f, 0f, 0f);
                            }
                        }
                        else if (_ra == RotateAxis.Z)
                        {
                            for (int i = 0; i < RubikDefine.CenterIndex.Length; i++)
                            {
                                int id = RubikDefine.CenterIndex[i];
                                Cube cube = RubikMgr.Instance.RubikInstance._allCubes[id];
                                if (Mathf.Abs(cube.CenterPos.z - currentCube.CenterPos.z) < 0.01f)
                                {
                                    centerCube = cube;
                                    break;
                                }
                            }
                            if (centerCube != null)
                            {
                                this._layer.transform.position = centerCube.CenterPos;
                                this._layer.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
                            }
                            this._arrow.transform.rotation = Quaternion.Euler(new Vector3(90, -90, -90));
                            if (_rl == RotateLayer.Layer1)
                            {
                                this._arrow.transform.position = new Vector3(0f, 0f, -1f);
                            }
                            else if (_rl == RotateLayer.Layer2)
                            {
                                this._arrow.transform.position = new Vector3(0f, 0f, 1f);
                            }
                        }
                        break;
                    }
                case StandDirection.Z_Minus:
                    {
                        if (this._ra == RotateAxis.X)
                        {
                            for (int i = 0; i < RubikDefine.CenterIndex.Length; i++)
                            {
                                int id = RubikDefine.CenterIndex[i];
                                Cube cube = RubikMgr.Instance.RubikInstance._allCubes[id];
                                if (Mathf.Abs(cube.CenterPos.x - currentCube.CenterPos.x) < 0.01f)
                                {
                                    centerCube = cube;
                                    break;
                                }
                            }
                            if (centerCube != null)
                            {
                                this._layer.transform.position = centerCube.CenterPos;
                                this._layer.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                            }
                            this._arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
                            if (_rl == RotateLayer.Layer1)
                            {
                                this._arrow.transform.position = new Vector3(-1f, 0f, 0f);
                            }
                            else if (_rl == RotateLayer.Layer2)
                            {
                                this._arrow.transform.position = new Vector3(1f, 0f, 0f);
                            }
                        }
                        else if (_ra == RotateAxis.Y)
                        {
                            for (int i = 0; i < RubikDefine.CenterIndex.Length; i++)
                            {
                                int id = RubikDefine.CenterIndex[i];
                                Cube cube = RubikMgr.Instance.RubikInstance._allCubes[id];
                                if (Mathf.Abs(cube.CenterPos.y - currentCube.CenterPos.y) < 0.01f)
                                {
                                    centerCube = cube;
                                    break;
                                }
                            }
                            if (centerCube != null)
                            {
                                this._layer.transform.position = centerCube.CenterPos;
                                this._layer.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                            }
                            this._arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                            if (_rl == RotateLayer.Layer1)
                            {
                                this._arrow.transform.position = new Vector3(0f, -1f, 0f);
                            }
                            else if (_rl == RotateLayer.Layer2)
                            {
                                this._arrow.transform.position = new Vector3(0f, 1f, 0f);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Removes both solution effects; it runs when a press misses the cube and on every frame
        /// that is not the player's turn.
        /// </summary>
        private void CancelAllSolution()
        {
            this.CancelSolution1();
            this.CancelSolution2();
        }
        #endregion
    }
}
