/*
 * Turns mouse clicks on the cube into either a cube selection or a single layer rotation. Update
 * gates input by battle readiness, turn, game stage and running attacks or skills, then passes a
 * mouse release to OnUp and a press to OnDown, in that order. When a rotation is allowed, OnDown
 * raycasts for a face and spawns a base marker plus one target marker and one arrow for each
 * reachable rotation, all kept in _cache. A later press on a collider whose name is not a face
 * number goes through RaycastCheck to OnClik, which starts the rotation and destroys the cached
 * markers. OnUp reports a press and release on the same face to the battle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ELMEREX
{
    /// <summary>
    /// Click-only input: the drag hooks from BaseInput are left empty, so all interaction comes
    /// from OnDown and OnUp.
    /// </summary>
    public class ClickInputModule : BaseInput
    {

        /// <summary>
        /// Read in OnDown to refuse presses while a settings view is open.
        /// </summary>
        private SettingPresent _settingP;
        //正在点击的目标层
        private int _ind;
        //旋转层
        private GameObject _layer;
        //根据触摸的方向 确定的旋转方向ui
        private GameObject _arrow;
        //缓存,用于方便销毁
        List<GameObject> _cache = new List<GameObject>();
        //选中的小块的索引
        private int _selectCube = -1;
        //旋转轴, 因为数据结构中的face不记录自己的位置, 所以这里记一下
        private Dictionary<RotateAxis, Face> _axises = new Dictionary<RotateAxis, Face>();
        //选中的面
        private int _selectFace = -1;
        public ClickInputModule(Camera cam, BattleBase bt, LayerMask mask)
            : base(cam, bt, mask)
        {
            // Both presenters are looked up once here; the tips presenter is used by OnUp to
            // refuse selection in the pre-finish stage.
            _settingP = PresenterMgr.Instance.GetPresenter<SettingPresent>("setting");
            _tipsP = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            _InputType = InputType.Click;
        }

        public override void Update(float dt)
        {
            if (!BattleManager.Instance.battleReady)
            {
                return;
            }
            if (_battle.TM.IsMyTurn())
            {
                // On the player's own turn in the pre-finish or end stage, the armed press and
                // drag state are reset and the frame ends, so no press or release is processed.
                if (_battle.TM.GameStage == GameStage.StagePrefinish || _battle.TM.GameStage == GameStage.StageEnd)
                {
                    _startDetect = false;
                    _dragStart = false;
                    _dragEnd = true;
                    return;
                }
            }
            else
            {
                // Outside the player's turn the rotation markers are destroyed every frame, and
                // the checks below still run.
                CancelAllSolution();
            }

            if (IsForbidenStage())
            {
                return;
            }
            //当有技能连击的时候，禁止交互
            if (CommandEffectMgr.Instance.HasAttackOrSkill())
            {
                return;
            }
            // Release is handled before press, so if both happen in one frame, OnUp finishes the
            // old press before OnDown arms a new one.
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
        /// 按下-发射射线 检测是否选中面
        /// </summary>
        protected override void OnDown()
        {
            if (!_battle.TM.IsMyTurn())
                return;
            // Presses are ignored while any settings view is open or while the cube is
            // mid-rotation.
            if (_settingP.HasOpenView())
                return;

            // 需求更改, 旋转中无法点击
            if (RubikMgr.Instance.RubikInstance.IsRotating())
            {
                return;
            }

            Ray ray = _cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only colliders on _mask count here; a miss removes all markers.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, _mask))
            {
                // Face colliders carry their index after the face_ prefix, e.g. face_12 gives 12;
                // any other name fails the parse and falls back to RaycastCheck.
                string faceIndex = hit.collider.gameObject.name.Replace("face_", string.Empty);
                _targetFace = hit.collider.gameObject;
                int index;
                if (int.TryParse(faceIndex, out index))
                {
                    _selectFace = index;
                    // Arming _startDetect and storing _targetFace lets OnUp accept the click even
                    // when no rotation UI is shown.
                    _startDetect = true;
                    _cubeMono = _targetFace.GetComponentInParent<CubeMono>();

                    // A null or empty reason string means rotating is allowed; otherwise the press
                    // only arms a click for OnUp.
                    bool flag = string.IsNullOrEmpty(_battle.IsRotationAwailable());
                    if (flag)
                    {
                        //单次旋转只需要判断当前点击的层上的面对应的UI
                        //判断点击的面是哪个层上的
                        Vector3 rotateAxis = Vector3.up;
                        // Faces standing on X_Minus tilt the base marker around left, faces on
                        // Z_Minus around back, and every other direction keeps up.
                        StandDirection direction = RubikMgr.Instance.RubikInstance.GetLayerStandDirection(index);
                        if (direction == StandDirection.X_Minus)
                        {
                            rotateAxis = Vector3.left;
                        }
                        else if (direction == StandDirection.Z_Minus)
                        {
                            rotateAxis = Vector3.back;
                        }

                        // UpdateWhenClickFace fills layerIndex for the clicked face; a negative
                        // value stops here without showing anything.
                        _cubeMono.UpdateWhenClickFace(index);
                        if (_cubeMono.layerIndex < 0) 
                            return;
                        //拿到这个层上的面对应的可以旋转的信息
                        List<FaceRotateParam> avaliableFaceRotate = RubikUtils.GetFaceAvaliableRotate(index, _cubeMono.layerIndex);
                        // A null list shows nothing and leaves any earlier markers in place.
                        if (avaliableFaceRotate != null)
                        {
                            //旋转一个的时候取消一旋转的所有UI显示
                            CancelSolution1();
                            // The clicked face's world position anchors the base marker and every
                            // arrow.
                            Vector3 forward = _targetFace.transform.position;
                            //UI
                            //第一个，面积选中显示
                            GameObject rotateGo = ResourceManager.Instance.LoadGameObject("effect/vfx_rotator01_base");
                            rotateGo.SetActive(true);
                            GoUtils.SetLayer(rotateGo, 13);
                            rotateGo.transform.position = (_targetFace.transform.position);
                            RubikUtils.RotateGameobject(forward, rotateGo, rotateAxis);
                            _cache.Add(rotateGo);
                            //第可选择的旋转目标
                            for (int i = 0; i < avaliableFaceRotate.Count; i++)
                            {
                                Vector3 targetPos = RubikMgr.Instance.RubikInstance.GetFacePos(avaliableFaceRotate[i].layertype, avaliableFaceRotate[i].faceindex);
                                // The target marker sits on the target face and looks at the next
                                // face of the same layer; (faceindex + 1) % 8 wraps, so face 7
                                // looks at face 0.
                                Vector3 lookPos = RubikMgr.Instance.RubikInstance.GetFacePos(avaliableFaceRotate[i].layertype, (avaliableFaceRotate[i].faceindex + 1) % 8);

                                GameObject detectedRotate = ResourceManager.Instance.LoadGameObject("effect/vfx_rotator01_target");
                                detectedRotate.SetActive(true);
                                // TargetItem stores the source layer and face and the target layer
                                // and face, so OnClik can rebuild the rotation from the marker
                                // alone; the click handler goes on its first child with the same
                                // mask value RaycastCheck casts against.
                                TargetItem t = Util.AddMissingComponent<TargetItem>(detectedRotate);
                                t.Sourcelayer = index;
                                t.Sourceindex = _cubeMono.layerIndex;
                                t.Targetlayer = avaliableFaceRotate[i].layertype;
                                t.Targetindex = avaliableFaceRotate[i].faceindex;
                                SceneObjectClick.Get(detectedRotate.transform.GetChild(0).gameObject, null, 8192);

                                GoUtils.SetLayer(detectedRotate, 13);
                                detectedRotate.transform.position = (targetPos);
                                Vector3 up = RubikMgr.Instance.RubikInstance.GetLayerAxis(avaliableFaceRotate[i].layertype);
                                detectedRotate.transform.LookAt(lookPos, up);

                                _cache.Add(detectedRotate);

                                // 箭头的方向为上下左右
                                GameObject arrow = null;
                                Vector3 targetArrowPos;

                                //不同情况生成的箭头类型和箭头方向不同
                                //如果是滑动时所属层上的 
                                if (avaliableFaceRotate[i].layertype == index)
                                {
                                    // For a target on the clicked layer, the arrow aims straight
                                    // at the target: arrow01 for an even layerIndex, arrow04 for
                                    // an odd one.
                                    targetArrowPos = targetPos;
                                    if (_cubeMono.layerIndex % 2 == 0)
                                    {
                                        arrow = ResourceManager.Instance.LoadGameObject("effect/vfx_rotator01_arrow01");
                                        arrow.transform.position = forward;
                                    }
                                    else
                                    {
                                        arrow = ResourceManager.Instance.LoadGameObject("effect/vfx_rotator01_arrow04");
                                        arrow.transform.position = forward;
                                    }
                                }
                                //点击的方向上 且 是偶数层 
                                else if (_cubeMono.layerIndex % 2 == 0)
                                {
                                    // For an even layerIndex on another layer, the target is
                                    // flattened onto the clicked face's plane by keeping forward's
                                    // coordinate on that face's axis, and the flattened distance
                                    // picks the arrow. E.g. forward (0, 1.5, 0.5) on a Y face with
                                    // target (0.5, 0, 0.5) gives (0.5, 1.5, 0.5), distance 0.5, so
                                    // arrow02.
                                    float dis = 0;
                                    if (direction == StandDirection.X_Minus)
                                    {
                                        targetArrowPos = new Vector3(forward.x, targetPos.y, targetPos.z);
                                    }
                                    else if (direction == StandDirection.Z_Minus)
                                    {
                                        targetArrowPos = new Vector3(targetPos.x, targetPos.y, forward.z);
                                    }
                                    else
                                    {
                                        //Y轴上的目标
                                        targetArrowPos = new Vector3(targetPos.x, forward.y, targetPos.z);
                                    }

                                    dis = Vector3.Distance(forward, targetArrowPos);
                                    //距离小于1米视为相邻面
                                    if (dis < 1)
                                    {
                                        arrow = ResourceManager.Instance.LoadGameObject("effect/vfx_rotator01_arrow02");
                                        arrow.transform.position = forward;
                                    }
                                    else
                                    {
                                        arrow = ResourceManager.Instance.LoadGameObject("effect/vfx_rotator01_arrow03");
                                        arrow.transform.position = forward;
                                    }
                                }

                                //拖动非偶数层上的面
                                else
                                {
                                    // An odd layerIndex off the clicked layer always uses arrow05;
                                    // the same flattening is computed only to aim it.
                                    arrow = ResourceManager.Instance.LoadGameObject("effect/vfx_rotator01_arrow05");
                                    arrow.transform.position = (forward);

                                    if (direction == StandDirection.X_Minus)
                                    {
                                        targetArrowPos = new Vector3(forward.x, targetPos.y, targetPos.z);
                                    }
                                    else if (direction == StandDirection.Z_Minus)
                                    {
                                        targetArrowPos = new Vector3(targetPos.x, targetPos.y, forward.z);
                                    }
                                    else
                                    {
                                        targetArrowPos = new Vector3(targetPos.x, forward.y, targetPos.z);
                                        //Y轴上的目标
                                    }

                                }

                                // Each arrow goes on layer 13 like the markers and is aimed with
                                // an up vector that matches the face direction; Z_Minus and any
                                // direction other than X_Minus or Y_Plus use back.
                                GoUtils.SetLayer(arrow, 13);
                                arrow.SetActive(true);

                                //X负方向的面, 箭头朝左
                                if (direction == StandDirection.X_Minus)
                                {
                                    arrow.transform.LookAt(targetArrowPos, Vector3.left);
                                }
                                //Y正方向的面, 箭头朝上
                                else if (direction == StandDirection.Y_Plus)
                                {
                                    arrow.transform.LookAt(targetArrowPos, Vector3.up);
                                }
                                //反之则使用Z轴
                                else
                                {
                                    arrow.transform.LookAt(targetArrowPos, Vector3.back);
                                }
                                // After the loop, _cache holds one base marker plus one target and
                                // one arrow per entry.
                                _cache.Add(arrow);
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("面索引解析失败.");
                    // A collider that is not a face may be a target marker, so the marker mask is
                    // tried instead.
                    RaycastCheck();
                }
            }
            else
            {
                // Missing everything on _mask counts as clicking away, which removes the markers.
                CancelAllSolution();
            }
        }

        /// <summary>
        /// Finishes a click. The release raycast has no mask, so any collider can block it, and the
        /// click counts only when a press is armed and the release lands on the same collider
        /// OnDown pressed.
        /// </summary>
        protected override void OnUp()
        {
            //判断射线是否位于同一小块上如果是的话认为点击有效
            bool inSameCube = false;
            Ray ray = _cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                inSameCube = _startDetect && hit.collider.gameObject == _targetFace;
            }

            if (inSameCube)
            {
                //通知  选中的物体
                if (_battle.TM.GameStage != GameStage.StagePrefinish)
                {
                    _battle.OnSelectedCube(hit.collider.gameObject);
                }
                else
                {
                    _tipsP.ShowTip("fgiht_3", TipsType.Default);
                }
            }
            // Cleared on every release, so each click needs its own press.
            _startDetect = false;
        }

        /// <summary>
        /// Destroys every marker and arrow through ResourceManager and empties _cache; with an
        /// empty cache it does nothing.
        /// </summary>
        private void CancelSolution1()
        {

            if (_cache.Count <= 0) return;
            for (int i = 0; i < _cache.Count; i++)
            {
                ResourceManager.Instance.DestroyGameObject(_cache[i]);
            }
            _cache.Clear();
        }

        /// <summary>
        /// Runs the rotation picked through a target marker. GetRotateParam maps the stored source
        /// and target to axis, direction and layer; RotateAxis.None means the pair gives no
        /// rotation, and nothing happens.
        /// </summary>
        void OnClik(GameObject g)
        {
            TargetItem t = g.GetComponentInParent<TargetItem>();
            if (t != null)
            {
                ClientRotateParam param = RubikUtils.GetRotateParam(t.Sourcelayer, t.Sourceindex, t.Targetlayer, t.Targetindex);
                if (param.axis != RotateAxis.None)
                {
                    //填入数据结构 发起旋转
                    InputMgr.Instance.StartLocalRotate();
                    RubikMgr.Instance.RubikInstance.RotateLayer(param.axis, param.direction, param.layer);
                    SoundMgr.Instance.StopEff(40003);
                    SoundMgr.Instance.PlaySoundEffect(40006);
                    //旋转一个的时候取消一旋转的所有UI显示
                    CancelSolution1();
                }
            }
        }

        /// <summary>
        /// Clears the single-rotation markers, which are the only rotation UI this module builds.
        /// </summary>
        private void CancelAllSolution()
        {
            CancelSolution1();
        }

        protected override void OnBeginDrag() { }
        protected override void OnEndDrag(bool forceConfirm = false) { }
        protected override void Translate(float angle) { }

        /// <summary>
        /// Fallback hit test. It skips presses over UI, casts up to 2000 units against the marker
        /// mask, and clicks the SceneObjectClick found on or below the hit collider. It returns
        /// whether a click was dispatched, which OnDown ignores.
        /// </summary>
        bool RaycastCheck()
        {
            if (!GameUtil.IsPointerOverUIObject())
            {
                RaycastHit hit;
                Ray ray = _cam.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 2000f, 8192))
                {
                    SceneObjectClick handle = hit.collider.GetComponentInChildren<SceneObjectClick>();
                    if (handle != null)
                    {
                        OnClik(handle.gameObject);
                        return true;
                    }
                }
            }
            return false;
        }
        
    }
}
