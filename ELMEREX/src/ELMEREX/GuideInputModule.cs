/*
 * Drives the tutorial battle's rotation step with a drag that turns the layer as the pointer
 * moves. A press on a face (OnDown) records the start position and time. Each frame, StartDetect
 * turns a long enough movement into a drag whose per-frame delta becomes a live layer rotation
 * through OnDrag and Translate. When quick rotation is enabled, SpeedDetect can also confirm a
 * fast flick at once. OnEndDrag then either rolls the partial turn back or, if the guide accepts
 * the move, runs the guide command and advances to the next step; input is ignored outside the
 * guide's rotation step and wound down at stage end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class GuideInputModule : BaseInput
    {
        private GuideBattle _gbt;
        public GuideInputModule(Camera cam, BattleBase bt, LayerMask mask) : base(cam, bt, mask)
        {
            _tipsP = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            // Update dereferences _gbt every frame, so this module needs the battle to be a
            // GuideBattle.
            _gbt = bt as GuideBattle;
            _InputType = InputType.Guide;
        }
        public override void Update(float dt)
        {
            if (!_gbt.IsRotationStep())
                return;
            if (_battle.TM.IsMyTurn())
            {
                // At stage end a drag in progress is cancelled once, with _sendCancelDrag guarding
                // against repeats, and the flags are set to the idle state.
                if (_battle.TM.GameStage == GameStage.StagePrefinish || _battle.TM.GameStage == GameStage.StageEnd)
                {
                    //视觉上的结束滑动操作
                    if (_dragStart && !_sendCancelDrag)
                    {
                        _sendCancelDrag = true;
                        OnTimeOutCancelDrag();
                    }
                    _startDetect = false;
                    //打断拖曳的操作
                    _dragStart = false;
                    _dragEnd = true;
                    return;
                }
            }
            //buff技能
            if (IsForbidenStage())
                return;
            //正常旋转操作
            StartDetect();
            SpeedDetect();
            // Release is handled before press, so a release and a new press in the same frame end
            // the old drag first.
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
        /// 开始检测
        /// </summary>
        protected override void StartDetect()
        {
            base.StartDetect();
            if (!_startDetect)
                return;

            //首先检查玩家与起始点的距离是否满足拖曳最小距离。
            Vector3 deltaPos = Input.mousePosition - _lastFramePos;
            // deltaPos is the movement since the last frame and drives the rotation; dragOffset is
            // the movement since the press and decides whether a drag starts.
            Vector3 dragOffset = Input.mousePosition - _startDragPos;
            _lastFramePos = Input.mousePosition;
            // Up to _sampleCount distinct positions are gathered; a drag needs that many as well
            // as the distance.
            if (_samplePoints.Count < _sampleCount && !_samplePoints.Contains(Input.mousePosition))
                _samplePoints.Add(Input.mousePosition);

            // _dragThreshold is compared with a squared distance, so a threshold of 100 means a
            // 10-pixel movement from the press point.
            if (dragOffset.sqrMagnitude > _dragThreshold && _samplePoints.Count >= _sampleCount)
            {
                if (!_dragStart)
                {
                    string str = _battle.IsRotationAwailable();
                    if (string.IsNullOrEmpty(str))
                    {
                        //表示可操作，此处判断和旋转参数进行结合
                        _dragEnd = false;
                        _dragStart = true;
                        OnBeginDrag();// 触发开始拖拽事件
                    }
                    else
                    {
                        // While rotation is not allowed the drag never starts. The reason is shown
                        // unless a tip view is already open, and the check repeats on later
                        // frames.
                        if (!_tipsP.HasOpenView())
                        {
                            _tipsP.ShowTip(str, TipsType.Default);
                        }
                    }
                }
                if (_dragStart)
                {
                    // Only this frame's movement is passed on, so the rotation follows the pointer
                    // step by step.
                    OnDrag(new Vector2(deltaPos.x, deltaPos.y));// 执行拖拽
                }
            }
        }
        protected override void SpeedDetect()
        {
            base.SpeedDetect();
            // _speedDetect is set on a face press only when QuickRot is enabled.
            if (!_speedDetect)
                return;
            Vector3 currPos = Input.mousePosition;
            // Average speed in pixels per real second since the press, compared with
            // confirm_speed; for example, 300 pixels in 0.2 s gives 1500.
            float speed = Vector3.Distance(currPos, _startDragPos) / (Time.realtimeSinceStartup - _startDragTime);
            if (speed >= Data.Constant.confirm_speed)
            {
                // If no drag has started yet, the axis and direction come from the whole offset,
                // using the face calculator for the stand direction. An unknown stand direction
                // returns without confirming.
                if (!_dragStart)
                {
                    _standdir = GetStandDir();
                    Vector3 deltaPos = Input.mousePosition - _startDragPos;
                    switch (_standdir)
                    {
                        case StandDirection.Y_Plus:
                            int[] tret = _topRubikFace.Caculate(deltaPos);
                            _ra = (RotateAxis)tret[0];
                            _rd = (RotateDirection)tret[1];
                            break;
                        case StandDirection.X_Minus:
                            int[] lfr = _leftRubikFace.Caculate(deltaPos);
                            _ra = (RotateAxis)lfr[0];
                            _rd = (RotateDirection)lfr[1];
                            break;
                        case StandDirection.Z_Minus:
                            int[] rgt = _rightRubikFace.Caculate(deltaPos);
                            _ra = (RotateAxis)rgt[0];
                            _rd = (RotateDirection)rgt[1];
                            break;
                        default:
                            return;
                    }
                }
                //通过触发强制旋转
                OnEndDrag(true);
            }
        }
        protected override void OnBeginDrag()
        {
            // Resets the accumulated angle and the cancel guard, and caches the stand direction
            // used by every OnDrag of this drag.
            _sendCancelDrag = false;
            _currentRotAngle = 0.0f;
            _standdir = GetStandDir();
        }
        protected override void OnDrag(Vector2 delta)
        {
            // Axis and direction are recomputed from each frame's delta, so they can change
            // mid-drag; the rotation amount is the delta length times _rotSpeed.
            switch (_standdir)
            {
                case StandDirection.Y_Plus:
                    int[] tret = _topRubikFace.Caculate(delta);
                    _ra = (RotateAxis)tret[0];
                    _rd = (RotateDirection)tret[1];
                    break;
                case StandDirection.X_Minus:
                    int[] lfr = _leftRubikFace.Caculate(delta);
                    _ra = (RotateAxis)lfr[0];
                    _rd = (RotateDirection)lfr[1];
                    break;
                case StandDirection.Z_Minus:
                    int[] rgt = _rightRubikFace.Caculate(delta);
                    _ra = (RotateAxis)rgt[0];
                    _rd = (RotateDirection)rgt[1];
                    break;
                default:
                    return;
            }
            float speed = delta.magnitude;// 计算当前旋转速度
            Translate(speed * _rotSpeed);// 执行旋转
        }
        protected override void OnEndDrag(bool forceConfirm = false)
        {
            if (forceConfirm)
            {
                // A forced confirm is refused while rotation is unavailable. It returns before the
                // flags are reset, so with quick rotation on, SpeedDetect tries again on later
                // frames.
                string str = _battle.IsRotationAwailable();
                if (!string.IsNullOrEmpty(str))
                {
                    BaseView v = _tipsP.GetView("tips");
                    if (!_tipsP.HasOpenView())
                    {
                        _tipsP.ShowTip(str, TipsType.Default);
                    }
                    return;
                }
            }
            int layangle = 0;
            // An unforced end below _rotThreshold rolls the partial turn back; a layertype of -1
            // means no layer matched, and nothing is cancelled.
            if (Mathf.Abs(_currentRotAngle) < _rotThreshold && !forceConfirm)
            {
                // 小于阈值，判定为无效操作，角度归位
                ServerRotateParam prs = RubikMgr.Instance.RubikInstance.GetRotateParam(_ra, _rd, _rl);
                if (prs.layertype != -1)
                    RubikMgr.Instance.RubikInstance.CancelRotate(prs.layertype, prs.clockwise);
            }
            else
            {
                layangle = (int)(_currentRotAngle * 1000f);
                GuideBattle gbt = BattleManager.Instance.CurrentBattle as GuideBattle;
                // Past the threshold, or when forced, the guide decides whether this axis,
                // direction and layer is the expected move. If so, its command runs, sound 40003
                // (started in Translate) is stopped, 40006 is played and the guide advances;
                // otherwise the turn is rolled back.
                if (gbt.CheckRotationValid(_ra, _rd, _rl))
                {
                    //可旋转时的操作
                    int id = GuideManager.Instance.CurrentId;
                    config_new_player_guide guideDt = Data.NewPlayerGuides[id];
                    GuideCmdMgr.Instance.ExecuteCmd(guideDt.on_guide_fsid, null);
                    SoundMgr.Instance.StopEff(40003);
                    SoundMgr.Instance.PlaySoundEffect(40006);
                    GuideManager.Instance.Next();
                }
                else
                {
                    ServerRotateParam prs = RubikMgr.Instance.RubikInstance.GetRotateParam(_ra, _rd, _rl);
                    if (prs.layertype != -1)
                        RubikMgr.Instance.RubikInstance.CancelRotate(prs.layertype, prs.clockwise);
                }
            }
            // The flags are reset on both paths so the next press starts fresh.
            _startDetect = false;
            _dragStart = false;
            _dragEnd = true;
            _speedDetect = false;
        }
        protected override void Translate(float angle)
        {
            // Sound 40003 starts only for movement above 0.01 and only when neither it nor 40006
            // is already playing.
            if (angle > 0.01f && !SoundMgr.Instance.IsPlaying(40003) && !SoundMgr.Instance.IsPlaying(40006))
                SoundMgr.Instance.PlaySoundEffect(40003);
            // With judge type 0, the drag ends itself as soon as the accumulated angle reaches
            // _rotThreshold; that frame's angle is added to the total but not applied to the
            // layer. Any other type keeps rotating until release.
            if (Data.Setting.RotThresholdJugeType == 0)
            {
                if (Mathf.Abs(_currentRotAngle) >= _rotThreshold)
                {
                    // Clockwise adds and the other direction subtracts, so _currentRotAngle is a
                    // signed total.
                    float value = _rd == RotateDirection.Clockwise ? 1 : -1;
                    _currentRotAngle += angle * value;
                    OnEndDrag(false);
                }
                else
                {
                    float value = _rd == RotateDirection.Clockwise ? 1 : -1;
                    _currentRotAngle += angle * value;
                    // The layer is turned by this step in integer thousandths: an angle of 0.5
                    // gives 500.
                    RubikMgr.Instance.RubikInstance.RotateLayerAngle(_ra, _rd, _rl, (int)(angle * 1000f));
                }
            }
            else
            {
                float value = _rd == RotateDirection.Clockwise ? 1 : -1;
                _currentRotAngle += angle * value;
                RubikMgr.Instance.RubikInstance.RotateLayerAngle(_ra, _rd, _rl, (int)(angle * 1000f));
            }
        }
        /// <summary>
        /// Keyboard input does nothing in the guide.
        /// </summary>
        protected override void HandleKeyDown()
        {

        }
        protected override void OnDown()
        {
            _targetFace = null;
            // Presses are ignored off-turn or while a layer turns; _targetFace is already cleared,
            // so such a press cannot count as a click on release.
            if (!_battle.TM.IsMyTurn())
                return;
            if (RubikMgr.Instance.RubikInstance.IsRotating())
                return;
            Ray r;
            r = _cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(r, out hit, Mathf.Infinity, _mask))
            {
                Debug.Log(hit.collider.gameObject.name);
                string strindex = hit.collider.gameObject.name.Replace("face_", string.Empty);
                _targetFace = hit.collider.gameObject;
                int hitfaceind = 0;
                // Only a collider named "face_N" with a numeric N starts detection and records the
                // start position, first sample and real time used by the distance and speed
                // checks.
                if (int.TryParse(strindex, out hitfaceind))
                {
                    if (Data.Setting.QuickRot)
                        _speedDetect = true;
                    _startDetect = true;
                    _cubeMono = _targetFace.GetComponentInParent<CubeMono>();
                    _samplePoints.Clear();
                    _startDragPos = Input.mousePosition;
                    _samplePoints.Add(Input.mousePosition);
                    _startDragTime = Time.realtimeSinceStartup;
                }
                else
                {
                    Debug.Log("面索引解析失败.");
                }
            }
            // The last-frame position and the idle drag flags are reset even when no face was hit.
            _lastFramePos = Input.mousePosition;
            _dragStart = false;
            _dragEnd = true;
        }
        protected override void OnUp()
        {
            // Speed confirmation stops at release whatever the outcome.
            _speedDetect = false;
            if (_dragStart)
            {
                OnEndDrag(false);// 滑动手势暂时不触发强制确认
            }
            else
            {
                bool click = false;
                Ray r;
                r = _cam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(r, out hit))
                {
                    // The raycast is unmasked, but only the object found at press time counts as a
                    // click.
                    click = hit.collider.gameObject == _targetFace;
                }
                if (click)
                {
                    if (_battle.TM.GameStage != GameStage.StagePrefinish)
                    {
                        _battle.OnSelectedCube(hit.collider.gameObject);
                    }
                    else
                    {
                        _tipsP.ShowTip("fgiht_3", TipsType.Default);
                    }
                }
            }
            // Distance detection ends until the next face press.
            _startDetect = false;
        }
    }
}
