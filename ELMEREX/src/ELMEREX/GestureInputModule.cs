/*
 * Turns a press-and-swipe across cube faces into one layer rotation. While the button is held,
 * CalcGesture raycasts each frame, records each newly entered face as an InputFaceInfo and leaves
 * a tinted trail piece on faces not yet seen in the stroke. On release, TryRotate first runs the
 * validity checks through PreCalcInput. If they fail, the record is cleared and the trail turns
 * red until a timed clear. Otherwise TryRotate derives a rotation axis from the directions between
 * face centres and starts the matching local rotation. A press and release on the same face with
 * no stroke is handled as a cube selection instead; the face record, the trail list and the
 * detect/drag flags are shared by these methods and reset at stage end, after each attempt and,
 * for the record, whenever it is not this player's turn.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/* 
 * 滑动类型的处理逻辑，有两种模式，一种是从任意层开始划线就判断轴向继而旋转，另一个是必须在同一层划线判断轴向再旋转
 */
namespace ELMEREX
{
    /// <summary>
    /// Pair of integers identifying one touched face; two records are equal only when both fields
    /// match.
    /// </summary>
    public struct InputFaceInfo
    {
        /// <summary>
        /// 层数
        /// </summary>
        public int layer;
        /// <summary>
        /// 面索引
        /// </summary>
        public int faceindex;
        /// <summary>
        /// Constructor.
        /// </summary>
        public InputFaceInfo(int _layer, int _faceindex)
        {
            layer = _layer;
            faceindex = _faceindex;
        }
        /// <summary>
        /// Compare the specified other.
        /// </summary>
        public bool Equals(InputFaceInfo other)
        {
            // This is an overload, not an override of object.Equals, so it applies only where it
            // is called directly, as in this file.
            if (layer == other.layer && faceindex == other.faceindex)
                return true;
            else
                return false;
        }
    }
    /// <summary>
    /// Inherits camera, battle, mask and the shared press/drag flags from BaseInput; of the drag
    /// hooks only OnEndDrag does anything here, because the rotation is decided once at release
    /// rather than following the pointer.
    /// </summary>
    public class GestureInputModule : BaseInput
    {
        /// <summary>
        /// Faces entered during the current stroke, in order. Consecutive repeats are never stored,
        /// but a face revisited later is, and that is what the duplicate checks look for.
        /// </summary>
        List<InputFaceInfo> _allInputInfo = new List<InputFaceInfo>();
        /// <summary>
        /// 存放一次滑动的特效
        /// </summary>
        List<GameObject> _effects = new List<GameObject>();
        /// <summary>
        /// Constructor.
        /// </summary>
        public GestureInputModule(Camera cam, BattleBase bt, LayerMask mask) : base(cam, bt, mask)
        {
            // Tip presenter used for the rotation-unavailable message and the pre-finish tip.
            _tipsP = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            _InputType = InputType.Gesture;
        }
        /// <summary>
        /// 检测输入
        /// </summary>
        public override void Update(float delta)
        {
            // Nothing is processed until the battle reports it is ready.
            if (!BattleManager.Instance.battleReady)
                return;
            //已经胜利直接返回
            if (_battle.TM.IsMyTurn())
            {
                // On this player's turn in the pre-finish or end stage, any stroke in progress is
                // abandoned: trail destroyed, record emptied, flags reset.
                if (_battle.TM.GameStage == GameStage.StagePrefinish || _battle.TM.GameStage == GameStage.StageEnd)
                {
                    if (_effects.Count > 0)
                        ClearEffect();
                    _allInputInfo.Clear();
                    _startDetect = false;
                    _dragStart = false;
                    return;
                }
            }
            //抢先判断玩家操作权限
            if (CheckTurn())
            {
                //buff技能
                if (IsForbidenStage())
                    return;
                // No input is taken while an attack or skill effect is still playing.
                if (CommandEffectMgr.Instance.HasAttackOrSkill())
                    return;
                // A new press starts a stroke and first removes any trail left from the previous
                // one, including a red one still waiting for its timed clear.
                if (Input.GetMouseButtonDown(0))
                {
                    //检测玩家是否点击方块
                    _startDetect = true;
                    ClearEffect();
                    OnDown();
                }
                // Null or empty means rotation is allowed now; otherwise the string is the tip
                // message. It is read once per frame and reused by both the release handling and
                // the per-frame gesture sampling.
                string str1 = _battle.IsRotationAwailable();
                if (Input.GetMouseButtonUp(0))
                {
                    if (_startDetect)
                    {
                        _startDetect = false;
                        //当前不可点击时为空（充能阶段，等待动画播放），如果之前滑动情况合理才进行旋转判断
                        if (string.IsNullOrEmpty(str1))
                        {
                            TryRotate();
                        }
                        else
                        {
                            // The tip is shown only for an actual stroke (_dragStart), not a plain
                            // click, and never over a tip view that is already open.
                            if (!_tipsP.HasOpenView())
                            {
                                if (_dragStart)
                                    _tipsP.ShowTip(_battle.IsRotationAwailable(), TipsType.Default);
                            }
                        }
                    }
                    // OnUp runs on every release after TryRotate, so _dragStart still reflects the
                    // finished stroke when OnUp decides between click and drag.
                    OnUp();
                }
                // Sampling runs after the release handling, so on the release frame _startDetect
                // is already false and nothing more is recorded.
                if (string.IsNullOrEmpty(str1))
                {
                    //滑动操作输入判断
                    CalcGesture();
                }
            }
        }
        /// <summary>
        /// 滑动操作输入判断
        /// </summary>
        void CalcGesture()
        {
            // Faces are sampled only between a press and its release, and not while a layer is
            // still turning.
            if (!_startDetect)
                return;
            //如果正在旋转，不能主动操作
            if (RubikMgr.Instance.RubikInstance.IsRotating())
                return;
            Ray r;
            r = _cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The ray has no distance limit and only hits colliders on the layers in the mask.
            if (Physics.Raycast(r, out hit, Mathf.Infinity, _mask))
            {
                // Face colliders are named "face_N"; a name whose remainder does not parse as an
                // integer is ignored, so other colliders in the mask add nothing.
                string strindex = hit.collider.gameObject.name.Replace("face_", string.Empty);
                _targetFace = hit.collider.gameObject;
                int hitfaceind = 0;
                if (int.TryParse(strindex, out hitfaceind))
                {
                    _cubeMono = _targetFace.GetComponentInParent<CubeMono>();
                    // The cube's own handler is told about each hit before the record is built.
                    _cubeMono.UpdateWhenClickFace(hitfaceind);
                    //获取层索引
                    int hitlayerind = _cubeMono.layerIndex;
                    // A negative layer index means the cube has no layer assignment; such hits are
                    // skipped.
                    if (hitlayerind < 0)
                        return;
                    // This record is what the neighbour, line and duplicate checks compare, and
                    // what TryRotate uses to look up face centres.
                    InputFaceInfo info = new InputFaceInfo(hitfaceind, hitlayerind);
                    //两次数据不相同或者首次写入
                    if (_allInputInfo.Count <= 0 || !info.Equals(_allInputInfo[_allInputInfo.Count - 1]))
                    {
                        // The new entry is appended before the duplicate scan, so the scan stops
                        // at Count - 1 to avoid comparing the entry with itself.
                        _allInputInfo.Add(info);

                        bool pass = true;
                        //如果不是第一次添加，并且数据相同，无效
                        for (int i = 0; i < _allInputInfo.Count - 1; i++)
                        {
                            if (info.Equals(_allInputInfo[i]))
                            {
                                pass = false;
                                break;
                            }
                        }
                        // Only a face new to this stroke gets a trail piece; a revisited face
                        // still extends the record, which lets CheckAvaliable reject the stroke
                        // later.
                        if (pass)
                        {
                            // The trail piece is oriented by the stand direction reported for this
                            // face: X_Minus uses left, Z_Minus uses back, and anything else keeps
                            // up.
                            Vector3 rotateaxis = Vector3.up;
                            StandDirection sd = RubikMgr.Instance.RubikInstance.GetLayerStandDirection(hitfaceind);
                            if (sd == StandDirection.X_Minus)
                            {
                                rotateaxis = Vector3.left;
                            }
                            else if (sd == StandDirection.Z_Minus)
                            {
                                rotateaxis = Vector3.back;
                            }
                            Vector3 centerPos = _targetFace.transform.position;
                            GameObject vfxcell = ResourceManager.Instance.LoadGameObject("effect/vfx_rotator01_base");
                            GameObject vfx01 = GoUtils.FindChild(vfxcell.transform, "vfx_rotator01_base").gameObject;
                            // Renderer.material gives this renderer its own material instance, so
                            // the orange tint affects only this piece and IllegalEffect can
                            // recolour it later.
                            Material mat = vfx01.GetComponent<MeshRenderer>().material;
                            mat.SetColor("_TintColor", new Color(1, 0.4509804f, 0f, 1f));

                            vfxcell.SetActive(true);
                            GoUtils.SetLayer(vfxcell, 13);
                            vfxcell.transform.position = _targetFace.transform.position;

                            RubikUtils.RotateGameobject(centerPos, vfxcell, rotateaxis);

                            // Kept so that ClearEffect and IllegalEffect can reach every piece of
                            // this stroke.
                            _effects.Add(vfxcell);
                        }

                        // Two or more recorded faces mark the press as a drag, which stops OnUp
                        // from treating the release as a click.
                        if (_allInputInfo.Count > 1)
                            _dragStart = true;
                    }
                }
            }
        }
        /// <summary>
        /// Destroys every trail piece through ResourceManager and empties the list; does nothing
        /// when there are none.
        /// </summary>
        public override void ClearEffect()
        {
            if (_effects.Count <= 0)
                return;
            for (int i = 0; i < _effects.Count; i++)
            {
                ResourceManager.Instance.DestroyGameObject(_effects[i]);
            }
            _effects.Clear();
        }
        /// <summary>
        /// 预处理输入数据面
        /// </summary>
        void PreCalcInput()
        {
            //检查数据有效性，并清理无效数据
            CheckAvaliable();
        }
        /// <summary>
        /// 是否全部都在一个轴上
        /// </summary>
        /// <returns><c>true</c>, if same layer was alld, <c>false</c> otherwise.</returns>
        bool AllInSameLayer()
        {
            // Assumes at least one entry. Every entry's layer field must equal the first one's,
            // checked over the whole record and not just the first pair.
            int sameLayer = _allInputInfo[0].layer;
            for (int i = 1; i < _allInputInfo.Count; i++)
            {
                if (_allInputInfo[i].layer != sameLayer)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 第一次是2个数据的检查
        /// </summary>
        void CheckFirstTwo()
        {
            // Requires two entries. Only the first pair decides the stroke's shape; later entries
            // are checked only for repeats. An adjacent pair is accepted unless the layer fields
            // differ and the first faceindex is odd. A non-adjacent pair is accepted when it is in
            // line or when the whole record shares one layer value.
            InputFaceInfo first = _allInputInfo[0];
            InputFaceInfo second = _allInputInfo[1];
            if (FaceNeighbour(first, second))
            {
                //相邻面
                //层级不一致的不符合标准   且相邻面不为起始面（有面）
                if (first.layer != second.layer && first.faceindex % 2 != 0)
                {
                    HandleIllegalInput();
                }
            }
            else
            {
                //不相邻的直线两个面
                if (CheckInLine(first, second))
                {
                    //直线上正确
                }
                else if (AllInSameLayer())
                {
                    //同一个轴的正确

                }
                else
                {
                    HandleIllegalInput();
                }
            }
        }
        /// <summary>
        /// 检测第一个和第二个是不是直线
        /// </summary>
        /// <returns><c>true</c>, if in line was checked, <c>false</c> otherwise.</returns>
        /// <param name="first">First.</param>
        /// <param name="second">Second.</param>
        bool CheckInLine(InputFaceInfo first, InputFaceInfo second)
        {
            // The pair must have the same layer, an even first faceindex, and indices 2 or 6
            // apart. So 2 and 4 pass, 0 and 6 pass, 1 and 3 fail because the first is odd, and 2
            // and 5 fail on a difference of 3.
            if (first.layer == second.layer && first.faceindex % 2 == 0)
            {
                if (System.Math.Abs(first.faceindex - second.faceindex) == 2 || System.Math.Abs(first.faceindex - second.faceindex) == 6)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 检查数据的有效性
        /// </summary>
        void CheckAvaliable()
        {
            // Fewer than two faces cannot give a direction, so an empty or single-face record is
            // illegal, which also turns any trail red.
            if (_allInputInfo.Count < 2)
                HandleIllegalInput();
            else if (_allInputInfo.Count == 2)
            {
                //两个点，判断轴向
                CheckFirstTwo();
            }
            else
            {
                // If CheckFirstTwo rejects the pair it empties the record, and the loop below then
                // does not run because Count is re-read on each pass.
                CheckFirstTwo();
                //大于两个点
                //相应的，做好前面两个面都合法的前提；然后逐个检查数据 是否和其中一个相同，是即非法
                for (int i = 2; i < _allInputInfo.Count; i++)
                {
                    InputFaceInfo fface = _allInputInfo[i];
                    // j stops before i - 1 because an entry never equals its immediate
                    // predecessor, so any match is a return to an earlier face. For example, a
                    // record A, B, C, A is rejected at i = 3, j = 0.
                    for (int j = 0; j < i - 1; j++)
                    {
                        if (fface.Equals(_allInputInfo[j]))
                        {
                            HandleIllegalInput();
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 两个面是否是相邻面，是否是同层相邻，是否是另一层
        /// </summary>
        /// <returns><c>true</c>, if neighbour was layered, <c>false</c> otherwise.</returns>
        bool FaceNeighbour(InputFaceInfo one, InputFaceInfo other)
        {
            // With equal layer values, faces are neighbours when their indices are 1 apart, or 7
            // apart as with 0 and 7. With different layer values, they are neighbours only when
            // both positions resolve to the same non-null Cube.
            if (one.layer == other.layer)
            {
                //同一层
                if (System.Math.Abs(one.faceindex - other.faceindex) == 1 || System.Math.Abs(one.faceindex - other.faceindex) == 7)
                {
                    //相邻面
                    return true;
                }
            }
            else
            {
                //不同的层需要判断是不是同一个轴方块的两个面
                //逆向查找层指向
                Cube cube1 = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(one.layer, one.faceindex);
                Cube cube2 = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(other.layer, other.faceindex);
                if (cube1 != null && cube2 != null && cube1 == cube2)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 操作非法
        /// </summary>
        void HandleIllegalInput()
        {
            // The record is emptied first, so TryRotate's Count check stops it right after
            // validation.
            _allInputInfo.Clear();
            IllegalEffect();
        }
        void IllegalEffect()
        {
            for (int i = 0; i < _effects.Count; i++)
            {
                GameObject vfxcell = _effects[i];
                // Each trail piece is recoloured red on its own material instance.
                GameObject vfx01 = GoUtils.FindChild(vfxcell.transform, "vfx_rotator01_base").gameObject;
                Material mat = vfx01.GetComponent<MeshRenderer>().material;
                mat.SetColor("_TintColor", new Color(1, 0, 0, 1f));
            }
            // Clearing is deferred to IllegalCallback through the RemoveInputEffect timer, so the
            // red trail stays visible until then; a new press clears it earlier through
            // ClearEffect.
            TimeManager.Instance.GetTimer("RemoveInputEffect").RegistCallBack(1.0f, 1, IllegalCallback, null, true);
        }
        public void IllegalCallback(object o)
        {
            ClearEffect();
        }
        /// <summary>
        /// 尝试旋转
        /// </summary>
        void TryRotate()
        {
            // Validation may empty the record, in which case nothing rotates.
            PreCalcInput();
            if (_allInputInfo.Count < 2)
                return;
            Vector3 compareVector = Vector3.zero;
            Vector3 axisVector = Vector3.zero;
            Cube diffcell = null;
            //主体参数
            ServerRotateParam rparam = new ServerRotateParam();

            bool difflayer = false;
            // Walks consecutive pairs of face centres. The first pair's direction is the baseline,
            // paired with the axis of the layer of its second entry. The first later pair whose
            // direction differs marks a turned stroke, replaces that axis with its own direction
            // and ends the walk.
            for (int i = 0; i < _allInputInfo.Count - 1; i++)
            {
                InputFaceInfo one = _allInputInfo[i];
                InputFaceInfo other = _allInputInfo[i + 1];
                Vector3 poinone = RubikMgr.Instance.RubikInstance.GetCenterPos(one.layer, one.faceindex);
                Vector3 pointwo = RubikMgr.Instance.RubikInstance.GetCenterPos(other.layer, other.faceindex);
                Vector3 calcVector = Vector3.Normalize(pointwo - poinone);
                // If two centres coincide, the normalised vector is zero, so the baseline is taken
                // from the next pair instead.
                if (compareVector == Vector3.zero)
                {
                    //设置第一个为基准
                    compareVector = calcVector;
                    axisVector = RubikMgr.Instance.RubikInstance.GetLayer(other.layer).Axis;
                    diffcell = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(other.layer, other.faceindex);
                }
                else
                {
                    // Unity's Vector3 inequality is approximate, so tiny floating-point
                    // differences between straight steps do not count as a turn.
                    if (compareVector != calcVector)
                    {
                        difflayer = true;
                        axisVector = calcVector;
                        diffcell = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(other.layer, other.faceindex);
                        break;
                    }
                }
            }
            // The rotation axis is perpendicular to both the swipe direction and the chosen axis.
            // Example: a straight swipe along +X on a layer whose Axis is +Y gives Cross(+X, +Y) =
            // +Z.
            Vector3 rVector = Vector3.Normalize(Vector3.Cross(compareVector, axisVector));
            Layer la = RubikMgr.Instance.RubikInstance.GetLayerByAxis(rVector);
            // When no layer has this axis, the attempt is handled like illegal input, except that
            // the trail turns red before the record is cleared.
            if (la == null)
            {
                IllegalEffect();
                _allInputInfo.Clear();
                return;
            }
            rparam.layertype = la.Type;
            // clockwise starts as whether the stroke turned: false for a straight stroke, true for
            // a turned one.
            rparam.clockwise = difflayer;
            rparam.playerstandface = RubikMgr.Instance.RubikInstance.PlayerStand;
            // If the cube under the deciding face is not in that layer, the opposite layer type is
            // used and the direction is flipped.
            if (!la.ContainCube(diffcell))
            {
                int other = RubikUtils.GetOppositeLayerType(la.Type);
                rparam.layertype = other;
                rparam.clockwise = !rparam.clockwise;
            }
            //判断命中的哪个轴
            //根据此轴，在格子中取出层数，和顺时针or逆时针,开始读取池寻找客户端参数格式
            foreach (var pair in RubikDefine.RotateParams)
            {
                // Every entry whose parameters match starts a local rotation, because the loop
                // does not stop at the first match; StartLocalRotate records the sequence number
                // before RotateLayer is called.
                if (pair.Value.Compare(rparam))
                {
                    InputMgr.Instance.StartLocalRotate();
                    RubikMgr.Instance.RubikInstance.RotateLayer(pair.Key.axis, pair.Key.direction, pair.Key.layer, 0);
                }
            }
            //处理完清除
            _allInputInfo.Clear();
        }
        /// <summary>
        /// 检查是否能够操作
        /// </summary>
        /// <returns><c>true</c>, if next was checked, <c>false</c> otherwise.</returns>
        bool CheckTurn()
        {
            // Besides gating input, a turn that is not this player's drops any recorded faces,
            // while the flags and the trail stay as they are.
            if (_battle.TM.IsMyTurn())
                return true;
            else
            {
                if (_allInputInfo.Count >= 0)
                    _allInputInfo.Clear();
                return false;
            }
        }
        bool LayerNeighbour(InputFaceInfo one, InputFaceInfo other)
        {
            // Same test as the different-layer branch of FaceNeighbour, applied whatever the
            // layers: true only for two positions on one non-null Cube.
            Cube cube1 = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(one.layer, one.faceindex);
            Cube cube2 = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(other.layer, other.faceindex);
            if (cube1 != null && cube2 != null && cube1 == cube2)
            {
                return true;
            }
            return false;
        }
        protected override void OnDown()
        {
            base.OnDown();
            // The target is cleared first, so a press that hits nothing cannot match an earlier
            // face in OnUp.
            _targetFace = null;
            Ray r;
            r = _cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(r, out hit, Mathf.Infinity, _mask))
            {
                _targetFace = hit.collider.gameObject;
            }
        }
        protected override void OnUp()
        {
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
                // This raycast uses no layer mask, but a click still needs the very object hit at
                // press time, and that object was found through the mask.
                if (Physics.Raycast(r, out hit))
                {
                    click = hit.collider.gameObject == _targetFace;
                }
                if (click)
                {
                    // Cube selection is refused during pre-finish, and a tip is shown instead.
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
        }
        /// <summary>
        /// The gesture mode does nothing in this hook, nor in Translate, OnBeginDrag or OnDrag.
        /// </summary>
        protected override void StartDetect()
        {
        }
        protected override void Translate(float angle)
        {
        }
        protected override void OnBeginDrag()
        {
        }
        /// <summary>
        /// Ending a drag here only clears _dragStart, so the next release can be a click again.
        /// </summary>
        protected override void OnEndDrag(bool forceConfirm = false)
        {
            _dragStart = false;
        }
        protected override void OnDrag(Vector2 delta)
        {
        }
    }
}
