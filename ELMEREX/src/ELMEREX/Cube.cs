/*
 * Models one small block of a 3×3×3 puzzle together with its six Face objects. Create decodes the
 * block index into grid coordinates, sets a center position and a Center, Side or Corner class,
 * builds the faces and attaches a CubeMono, so it has to run before any other method. Each turn is
 * applied twice: UpdateRotateAngle spins the visible GameObject about the world origin, while
 * UpdatePosition, AdjustPosition and UpdateRotateInfo rotate the stored positions and remap face
 * types. Most per-face methods look up a face by its current FaceType and forward the call to it.
 * UpdateStatus drives the broken state: BombUp swaps in a broken model and RepairUp removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
namespace ELMEREX{
    public class Cube
    {
        private List<Face> _allFaces = null;//小方块拿到表面信息
        /// <summary>
        /// True until BombUp succeeds, and RepairUp sets it back. It decides which model CurrShowGO
        /// returns and whether UpdateStatus bombs or repairs the block.
        /// </summary>
        private bool _isNormal = true;

        private GameObject _showCube = null;

        /// <summary>
        /// The broken-state model is loaded on the first BombUp and reused by later ones. RepairUp
        /// and Destroy release it.
        /// </summary>
        private GameObject _bombCube = null;
		/// <summary>
		/// This is a child of the shown cube, found by the theme's normal_cube name. It stays null
		/// if no such child exists, and in that case BombUp does nothing.
		/// </summary>
		private GameObject _normalCube = null;

        /// <summary>
        /// UpdateBombCubeStatus creates this once with auto-kill off, so every later call appends
        /// its dissolve tween to the same sequence and the tweens run one after another.
        /// </summary>
        private Sequence bombSeq;

        public bool IsNormal
        {
            get
            {
                return _isNormal;
            }
        }

        public GameObject ShowGO
        {
            get
            {
                return _showCube;
            }
        }



		public GameObject NormalGO
        {
            get
            {
                return _normalCube;
            }
        }


        public GameObject BombGO
        {
            get
            {
                return _bombCube;
            }
        }

		/// <summary>
		/// The broken model is returned only after BombUp has loaded it, because _isNormal is
		/// cleared after the load.
		/// </summary>
		public GameObject CurrShowGO
		{
			get
			{
				if (_isNormal)
				{
					return _normalCube;
				}
				return _bombCube;
			}
		}

        private Vector3 _centerPos;
        public Vector3 CenterPos
        {
            get
            {
                return _centerPos;
            }
        }
        private CubeType _type;//小方块中心点类型
        private int _id = 0;//小方块坐标ID
        public CubeMono _cubeMono;//点击获取表面信息
        public int ID
        {
            get
            {
                return _id;
            }
            // The setter keeps the attached CubeMono's CubeID equal to this ID, so a clicked
            // component maps back to the same block. Before Create adds the component, only the
            // field changes.
            set
            {
                _id = value;
                if(_cubeMono!=null)
                {
                    _cubeMono.CubeID = _id;
                }
            }
        }

        //创建小方块，需要id
        //go 小方块的gameobject
        public void Create(int index ,GameObject go)
        {
            _id = index;
            _showCube = go;
			// The theme supplies the child name of the normal model. The lookup may find nothing,
			// and BombUp retries it later.
			config_theme a = BattleManager.Instance.CurrentBattle.GetTheme();
			Transform normalgo = _showCube.transform.Find(a.normal_cube);
			if (normalgo != null)
			{
				_normalCube = normalgo.gameObject;
			}


            _allFaces = new List<Face>();
            // The index decodes as x = index % 3, z = (index % 9) / 3 and y = index / 9, each in
            // 0..2 for indices 0 to 26. For example, index 14 gives x 2, y 1, z 1.
            int posx = index % 3;
            int posy = index / 9;
            int posz = (index% 9)/3;
            // Subtracting 1 centers the grid on the origin, so index 14 sits at (CubeSize, 0, 0)
            // and index 13 sits at the origin.
            _centerPos = new Vector3((posx - 1) * RubikDefine.CubeSize, (posy - 1) * RubikDefine.CubeSize, (posz-1) * RubikDefine.CubeSize);
            // Two or three coordinates equal to 1 make a Center block, which includes the inner
            // block 13. Exactly one makes a Side. None makes a Corner, such as index 0.
            if ((posx == 1 && posy == 1) || (posx == 1 && posz == 1) || (posy == 1 && posz == 1))
            {
                _type = CubeType.Center;
            }
            else if ((posx == 1 && posy != 1 && posz != 1) || (posx != 1 && posy == 1 && posz != 1) || (posx != 1 && posy != 1 && posz == 1))
            {
                _type = CubeType.Side;
            }
            else
            {
                _type = CubeType.Corner;
            }
            // Face types start as 0 to 5, matching the six outward directions set in Face.Create.
            for (int i = 0; i < 6; ++i)
            {
                Face _face = new Face(i);
                _face.Create(index, _centerPos, _showCube);
                _allFaces.Add(_face);
            }
            // The component is added after the faces are built, and from here on the ID setter
            // keeps its CubeID in step.
            _cubeMono = _showCube.AddComponent<CubeMono>();
            _cubeMono.CubeID = _id;

        }

        public bool SameCube(CubeMono mono)
        {
            // This compares component references, so only this block's own CubeMono matches. A
            // null on either side gives false.
            if(mono!=null &&_cubeMono!=null && mono == _cubeMono)
            {
                return true;
            }

            return false;
        }

        //销毁方块
        public void Destroy()
        {
            // The shown GameObject is only dereferenced, not destroyed. Of the models held here,
            // only the broken one is destroyed.
            _showCube = null;
			_normalCube = null;


            // Each face releases its own objects before the list is cleared and dropped.
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                _allFaces[i].Destroy();
            }

            _allFaces.Clear();
            _allFaces = null;
            if(_bombCube!=null)
            {
                ResourceManager.Instance.DestroyImmediate(_bombCube);
                _bombCube = null;
            }
            

        }

        public void BombUp()
        {
            // If Create found no normal model, it is searched for again. Without one, the block
            // stays normal and nothing else changes.
            if(_normalCube==null)
            {
                config_theme a = BattleManager.Instance.CurrentBattle.GetTheme();
                Transform normalgo = _showCube.transform.Find(a.normal_cube);

                if (normalgo != null)
                {
                    _normalCube = normalgo.gameObject;
                }

                if(_normalCube==null)
                {
                    return;
                }
            }

            // Every face returns its items to the pool and stops showing items before the broken
            // model appears.
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                _allFaces[i].BombUp();
            }

            if (_bombCube==null)
            {
                string bombName=null;


                // Blocks listed in CenterCubeIndex use the theme's first broken model, and all
                // other blocks use the second.
                for (int i = 0; i < RubikDefine.CenterCubeIndex.Length; i++)
                {
                    if(RubikDefine.CenterCubeIndex[i] == ID)
                    {
                        bombName = BattleManager.Instance.CurrentBattle.GetTheme().broken_cube[0];
                        break;
                    }
                }

                if(bombName==null)
                {
                    bombName = BattleManager.Instance.CurrentBattle.GetTheme().broken_cube[1];
                }

                // The model is loaded only on the first BombUp. It is parented under the
                // CubeMono's transform and copies the normal model's position and rotation so it
                // sits in the same place.
                _bombCube = ResourceManager.Instance.LoadGameObject("theme/"+bombName, bombName);
                _bombCube.layer = 13;
                _bombCube.transform.SetParent(_cubeMono.transform);
                _bombCube.transform.position = _normalCube.transform.position;
                _bombCube.transform.rotation = _normalCube.transform.rotation;

            }
            // The Default animation restarts from time 0 on every call, including when the model
            // is reused.
            _bombCube.GetComponent<Animator>().Play("Default",0,0);
            _bombCube.SetActive(true);

            // The flag is cleared only after the model is ready. The rubik instance then refreshes
            // its triple effects for the changed block.
            _isNormal = false;
            RubikMgr.Instance.RubikInstance.UpdateTripleEffect();
        }


        public void UpdateBombCubeStatus(int stat)
        {
            // This does nothing until BombUp has loaded the broken model.
            if (_bombCube == null)
            {
                return;
            }

            Material mat = _bombCube.GetComponentInChildren<Renderer>().material;

            // Reaching the repair round resets _Dissolve to 0 at once, without a tween.
            if(stat== Data.Constant.cube_auto_repair_round)
            {
                mat.SetFloat("_Dissolve",0);
                return;
            }

            float fillamount = mat.GetFloat("_Dissolve");

            // The target is (R - stat) / R, with R the repair round count. For R = 3, stat 1 moves
            // the dissolve toward 2/3 and stat 0 moves it toward 1.
            float value_per_round = (float)(Data.Constant.cube_auto_repair_round- stat) / (float)(Data.Constant.cube_auto_repair_round) * 1;

            if (bombSeq == null)
            {
                bombSeq = DOTween.Sequence();
                bombSeq.SetAutoKill(false);
            }

            // This tweens from the material's current _Dissolve to the target over one second.
            // Appending keeps successive updates in call order.
            bombSeq.Append(DOTween.To((pNewValue) =>
            {
                mat.SetFloat("_Dissolve", pNewValue);
            }, fillamount, value_per_round, 1.0f));




        }

        public void RepairUp(object o=null)
        {
            FightModel fmodel = PresenterMgr.Instance.GetPresenter<FightPresent>("fight").GetModel();
            // While the fight model still reports a positive status for this ID, the block is left
            // broken. An empty cube list skips this check.
            if (fmodel.FinalRubkCube.cube_list.Count>0 && fmodel.FinalRubkCube.cube_list[ID].status!=null && fmodel.FinalRubkCube.cube_list[ID].status > 0)
            {
                return;
            }

            // The broken model goes through DestroyGameObject here, unlike the immediate destroy
            // in Destroy. The next BombUp loads a fresh one.
            if (_bombCube!=null)
            {
                ResourceManager.Instance.DestroyGameObject(_bombCube);
                _bombCube = null;
                
            }
            
            _isNormal = true;
            // Items on forward faces are shown again, each with a refresh effect.
            ShowForwardItem(true,true);
            RubikMgr.Instance.RubikInstance.UpdateTripleEffect();
        }

        public void UpdateStatus(int status)
        {
            // A positive status bombs a normal block. A positive status on an already broken
            // block, or a negative status, changes nothing.
            if(_isNormal && status>0)
            {
                BombUp();
            }else if(status==0)
            {
                // Status 0 always reactivates the normal model, but it repairs only a broken
                // block. RepairUp may still keep the block broken if the fight model reports a
                // positive status.
                if (NormalGO!=null)
                {
                    NormalGO.SetActive(true);
                }
                if (!_isNormal)
                {
                    RepairUp();
                }
            }


        }

        //旋转
        public void UpdateRotateAngle(Vector3 axis, float angle)
        {
            if (_showCube != null)
            {
                // The visible block turns about the world origin by the given angle. The stored
                // center and face data are left for UpdatePosition to change.
                _showCube.transform.RotateAround(new Vector3(0f, 0f, 0f), axis, angle);
            }

        }

        //UpdateFaceInfo
        public void UpdateRotateInfo(int[] faceinfo, bool clockwise)
        {
            // faceinfo maps a face's current type to its new type, so it needs an entry for every
            // type in use. Each face reads its own old type before that type is replaced.
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                Face f = _allFaces[i];
                int fType = f.FaceType;
                f.UpdateFaceType(faceinfo[fType]);
            }
        }

        public void AdjustPosition(int standface)
        {
            // Only standface values 2 and 1 rotate the center, each by two fixed quarter turns.
            // Other values leave it unchanged and are still passed to the faces.
            if (standface == 2)
            {
                _centerPos = Quaternion.AngleAxis(-90f, Vector3.forward) * _centerPos;//竖直摄像机
                _centerPos = Quaternion.AngleAxis(90f, Vector3.up) * _centerPos;
            }
            if (standface == 1)
            {
                _centerPos = Quaternion.AngleAxis(90f, Vector3.right) * _centerPos; //侧面摄像机
                _centerPos = Quaternion.AngleAxis(90f, Vector3.down) * _centerPos;
            }

            for (int i = 0; i < _allFaces.Count; ++i)
            {
                _allFaces[i].AdjustPosition(standface);
            }

        }

        //方块位置转动
        public void UpdatePosition(RotateAxis axis, RotateDirection direction)
        {
            Vector3 rotateaxis = Vector3.zero;//基础旋转角度轴向
            float angle = 0f;//基础旋转角度
            // An axis other than X, Y or Z leaves a zero rotation axis.
            if (axis == RotateAxis.X)
            {
                rotateaxis = Vector3.right;
            }
            if (axis == RotateAxis.Y)
            {
                rotateaxis = Vector3.up;
            }
            if (axis == RotateAxis.Z)
            {
                rotateaxis = Vector3.forward;
            }

            // AntiClock is +90 degrees and Clock is -90. Any other direction keeps the angle at 0,
            // so nothing moves.
            if (direction == RotateDirection.AntiClock)
            {
                angle = 90f;
            }
            if (direction == RotateDirection.Clock)
            {
                angle = -90f;
            }

            // For example, axis Y with AntiClock turns a center at (0, 0, s) into (s, 0, 0). Each
            // face gets the same rotation for its center and normal.
            _centerPos = Quaternion.AngleAxis(angle, rotateaxis) * _centerPos;
           
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                _allFaces[i].UpdatePosition(angle, rotateaxis);
            }
        }

        //获取面的表面坐标
        //FaceType
        public Vector3 GetFaceSurfacePos(int face)
        {
            // This returns the first face whose current type matches, or Vector3.zero when none
            // does. The same lookup by current type is used by the face methods below.
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                if (_allFaces[i].FaceType == face)
                {
                    return _allFaces[i].ItemSurfacePos;
                }
            }
            return Vector3.zero;
        }
        //获取面的中心坐标
        public Vector3 GetFaceCenterPos(int face)
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                if (_allFaces[i].FaceType == face)
                {
                    return _allFaces[i].CenterPos;
                }
            }
            return Vector3.zero;
        }

        //创建每面的物体
        public void CreateFaceItem(int face, int itemid,Vector3 direction)
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                if (_allFaces[i].FaceType == face)
                {
                    // Passing 2 as the effect flag makes Face.UpdateItem skip both refresh
                    // effects. Only the first matching face is updated.
                    _allFaces[i].UpdateItem(itemid,direction,2,_showCube);
					break;
                }
            }
        }

        //重置面的显示状态为可见
        public void ResetFaceShowItem(int face)
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                if (_allFaces[i].FaceType == face)
                {
                    // The items are shown again without a refresh effect.
                    _allFaces[i].OnlyShowItem(true, false);
                }
            }
        }

        //更新每面的物体
        public void UpdateFaceItem(int face, int itemid, Vector3 direction,int _createEff)
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                if (_allFaces[i].FaceType == face)
                {
                    // Unlike CreateFaceItem, every face with a matching type is updated, and the
                    // effect flag is passed through.
                    _allFaces[i].UpdateItem(itemid, direction, _createEff, _showCube);
                }
            }
        }

        //更新每面的事件物体
        public void UpdateFaceEvent(int face, int eventitemid, Vector3 direction)
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                if (_allFaces[i].FaceType == face)
                {
                    // Every matching face is updated, whereas CreateFaceEventItem stops at the
                    // first match.
                    _allFaces[i].UpdateEventItem(eventitemid, direction,_showCube);
                }
            }
        }

        public void CreateFaceEventItem(int face, int itemid, Vector3 direction)
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                if (_allFaces[i].FaceType == face)
                {
                    _allFaces[i].UpdateEventItem(itemid, direction, _showCube);
                    break;
                }
            }
        }

        //隐藏背面
        public void HideBackItem()
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                // Faces whose type is listed in BackgroundFace go through Face.HideItem, which
                // clears items only when the fight rules call for it.
                if (RubikDefine.BackgroundFace.Contains(_allFaces[i].FaceType))
                {
                    _allFaces[i].HideItem();
                }
            }
        }

        //显示前面
        public void ShowForwardItem(bool _show,bool _showRefreshEff = false)
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                // Only faces whose type is in ForwardFace are shown or hidden, and the refresh
                // flag is passed through.
                if (RubikDefine.ForwardFace.Contains(_allFaces[i].FaceType))
                {
                    _allFaces[i].OnlyShowItem(_show, _showRefreshEff);
                }
            }
        }

        //拿到每个面
        public Face GetFace(int face)
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                if (_allFaces[i].FaceType == face)
                {
                    return _allFaces[i];
                }
            }
            // This returns null when no face currently has that type.
            return null;
        }

        public List<Face> GetAllFaces()
        {
            // The internal list itself is returned, so changes made by callers affect this block.
            // It is null after Destroy.
            return _allFaces;
        }

        public void HideTripleEffect()
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                    // The triple effect on every face is hidden, not destroyed.
                    _allFaces[i].HideTripleEffect();

            }
        }


        public void CreateTripleEffect(Vector3 pathdirec,int face,Vector3 direction,bool create)
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                if (_allFaces[i].FaceType == face)
                {
                    // The effect is parented under the shown cube.
                    _allFaces[i].CreateTripleEffect(pathdirec,ShowGO, direction,create);
                    break;
                }

            }
        }

        public void PlayFaceEffect(Vector3 direction,Vector3 facedirection, string res, int face)
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                if (_allFaces[i].FaceType == face)
                {
                    _allFaces[i].PlayerEffect(direction, facedirection, res);
                    break;
                }

            }
        }

        public int GetFaceItem(int face)
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                if (_allFaces[i].FaceType == face)
                {
                    // The result is 0 both when the face has no item and when no face has that
                    // type.
                    return _allFaces[i].Itemid;
                }

            }
            return 0;
        }

        public GameObject GetFaceEventProp(int face,int pid)
        {
            for (int i = 0; i < _allFaces.Count; ++i)
            {
                if (_allFaces[i].FaceType == face)
                {
                    // The event object is returned only if pid is 0 or matches the face's event
                    // item id; otherwise the result is null.
                    return _allFaces[i].GetEventGO(pid);
                }

            }
            return null;
        }


    }
}
