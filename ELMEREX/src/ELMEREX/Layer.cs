/*
 * Holds the eight cubes that surround one face of the puzzle, plus that face's center cube, and
 * turns them together about one axis. Rotate arms a quarter turn, and UpdateLogic advances it each
 * frame by RotateSpeed * delta until it reaches 90 degrees. UpdateRotateData then reorders the
 * ring, notifies RubikInstance and resets the turn state. CancelRotate animates a partial turn
 * back to zero, while ResetConfirmRotate and ResetRotate snap forward or back at once. Create must
 * run first, and AdjustDirection must run before InitPlayer, because InitPlayer uses the paths
 * that AdjustDirection builds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ELMEREX
{
	public class Layer
	{
		//----------------------------------data----------------------------------
		public Cube[]      AllCubes { get { return _allcubes; } }
		public int          Type    { get { return _type; }      }
		public Cube   CenterCube    { get { return _centerCube; }  }
		/// <summary>
		/// Path holds slot 0 followed by slots 7 down to 1, so it walks the ring in reverse.
		/// DataPath holds the slots in index order.
		/// </summary>
		public Vector3[]      Path  { get { return _path; }       }
		public Vector3[]  DataPath  { get { return _datapath; }  }
		public Player        Player { get { return _player; }     }
		public Vector3         Axis { get { return _direction; }   }

		private Cube[]     _allcubes;
		/// <summary>
		/// Scratch copy of the ring, used only while UpdateRotateData reorders _allcubes.
		/// </summary>
		private Cube[]     _tempcubes;
		private int        _type;
		private Player     _player;
		private Vector3    _direction;
		private Cube       _centerCube;
		private Vector3[]  _path;
		private Vector3[]  _datapath;

		/// <summary>
		/// True while a partial angle remains or while either a forward turn or a cancel is
		/// animating.
		/// </summary>
		public bool      IsRotating { get { return !(_currAngle == 0 && _isCanceling == false && _rotating == false); } }
		public bool     CmdRotating { get { return _isCanceling || _rotating; } }
		/// <summary>
		/// Checks only the angle, so a turn that has been armed but has not yet moved still counts
		/// as normal.
		/// </summary>
		public bool        IsNormal { get { if (_currAngle == 0) return true; return false; } }
		/// <summary>
		/// Shared by every layer. Each finished turn, cancel or snap sets it back to 150.
		/// </summary>
		private static float RotateSpeed = 150f;
		/// <summary>
		/// Sign of the turn: +1 makes _currAngle grow positive (AntiClock) and -1 makes it grow
		/// negative.
		/// </summary>
		private float _rotateRatio = 1f;
		private static float MaxAngle = 90f;
		private Transform rotateEffect;
		private Transform attackEffect;
		public StandDirection _StandDirection;

		private System.Action     _rotateDoneAction;

		private bool    _rotating;
		private bool    _isCanceling;
		/// <summary>
		/// Signed angle of the turn in progress, not yet committed to the cube order. It returns to
		/// 0 after a commit or a cancel.
		/// </summary>
		public float _currAngle;
		private RotateDirection  _rotateDirection;
		private RotateAxis  _rotateAxis = RotateAxis.X;
		private Vector3     _rotateVector;
		private bool    _clockwise;
		public GameObject attackSelectEffect;
		private float _SyncAngle;

		/// <summary>
		/// Changes the speed for all layers, but only until the next turn, cancel or snap on any
		/// layer resets it to 150.
		/// </summary>
		public static void SetRotateSpeed(float _speed)
		{
			Layer.RotateSpeed = _speed;
		}



		/// <summary>
		///类型为 0到5，1个Cube 被擦成6份，共计48份，每个Layer因为相通为8份，所以这里的type范围为0-5
		/// </summary>
		/// <param name="type"></param>
		/// <param name="cubes"></param>
		public void Create(int type,List<Cube> cubes)
		{
			_tempcubes = new Cube[8];
			_allcubes = new Cube[8];

			_type = type;
			// A type outside 0..5 leaves _direction as it was.
			switch(_type)
			{
				case 0: _direction = Vector3.up; break;
				case 1: _direction = Vector3.back; break;
				case 2: _direction = Vector3.left; break;
				case 3: _direction = Vector3.forward; break;
				case 4: _direction = Vector3.right; break;
				case 5: _direction = Vector3.down; break;
			}
			for (int i = 0; i < 8; i++)
			{
				// Row `type` of InitIndex selects which eight entries of `cubes` form this ring,
				// and the row's order fixes the slot order.
				int cubeIndex = RubikDefine.InitIndex[type,i];
				_allcubes[i] = cubes[cubeIndex];
			}
			_centerCube = cubes[RubikDefine.CenterIndex[type]];
		}

		public void Destroy()
		{
			// Clears the arrays and drops the references, so the layer needs Create again before
			// any other call.
			if(_allcubes!=null)
			{
				System.Array.Clear(_allcubes, 0, _allcubes.Length);
				_allcubes = null;
			}
			if(_tempcubes!=null)
			{
				System.Array.Clear(_tempcubes, 0, _tempcubes.Length);
				_tempcubes = null;
			}
			_centerCube = null;
			_player = null;
		}

		public void UpdateLogic(float delta)
		{
			if (_rotating)
			{
				// Example: speed 150, delta 0.02 and ratio -1 give a step of -3 degrees.
				var currAngle = RotateSpeed * delta * _rotateRatio;
				// Clamp on the final step. With _currAngle at -88 and a step of -3, |-91| >= 90,
				// so the step becomes (90-88)*-1 = -2 and the turn lands exactly on -90.
				if (Mathf.Abs(currAngle + _currAngle) >= MaxAngle)
				{
					currAngle = (MaxAngle - Mathf.Abs(_currAngle))*_rotateRatio;
					_rotating = false;
				}

				UpdateGoRotate (currAngle, true);
				_currAngle += currAngle;

				// Runs only on the frame that finishes the turn. The ring is reordered once, the
				// state is reset, and the done callback fires once and is then cleared before the
				// effect is removed.
				if (_rotating == false)
				{
					UpdateRotateData (_clockwise);
					_currAngle = 0;
					_rotateRatio = 1f;
					RotateSpeed = 150f;
					if (_rotateDoneAction != null) 
					{
						_rotateDoneAction ();
						_rotateDoneAction = null;
					}
					if(rotateEffect!=null)
					{
						ResourceManager.Instance.DestroyGameObject(rotateEffect.gameObject);
						rotateEffect = null;
					}
					RubikMgr.Instance.RubikInstance.UpdateTripleEffect();
					if(FightCmdMgr.Instance.GetSelectItemCmd()!=null && FightCmdMgr.Instance.GetSelectItemCmd().CheckSelectItemIsRotate())
					{
						RubikMgr.Instance.RubikInstance.ShowRubikRotateEffect();
					}
				}
			}

			// Moves the angle back toward zero. CancelRotate has already set the ratio to the
			// opposite sign of _currAngle.
			if (_isCanceling)
			{
				if(_currAngle!=0)
				{
					var currAngle = RotateSpeed * delta * _rotateRatio;
					// Clamp against overshoot. With _currAngle at 2 and a step of -3, the sum of
					// -1 is <= 0, so the step becomes -2 and the cancel ends at exactly 0.
					if (_currAngle < 0 && currAngle + _currAngle >= 0)
					{
						currAngle = -_currAngle;
						_isCanceling = false;
					}
					else if(_currAngle > 0 && currAngle + _currAngle <= 0)
					{
						currAngle = -_currAngle;
						_isCanceling = false;
					}

					// The effect flag is false here, so the rotate effect is not turned. No
					// UpdateRotateData runs, because the cubes are back in their original places.
					UpdateGoRotate (currAngle, false);
					_currAngle += currAngle;
				}
	
				if (_isCanceling == false)
				{
					_currAngle = 0;
					_rotateRatio = 1f;
					RotateSpeed = 150f;
					if(rotateEffect!=null)
					{
						ResourceManager.Instance.DestroyGameObject(rotateEffect.gameObject);
						rotateEffect = null;
					}
					RubikMgr.Instance.RubikInstance.UpdateTripleEffect();
					if(FightCmdMgr.Instance.GetSelectItemCmd()!=null && FightCmdMgr.Instance.GetSelectItemCmd().CheckSelectItemIsRotate())
					{
						RubikMgr.Instance.RubikInstance.ShowRubikRotateEffect();
					}
				}
			}
		}



		/// <summary>
		/// When a forward turn is animating, it is completed at once. Otherwise any partial angle
		/// is snapped back to zero.
		/// </summary>
		public void HandleRotateException()
		{
			if(_rotating)
			{
				ResetConfirmRotate();
			}
			else
			{
				ResetRotate();
			}
		}

		/// <summary>
		/// Finishes a forward turn or a cancel immediately. Both branches can run if both flags are
		/// set.
		/// </summary>
		public void SpeedCmdRotate()
		{
			if(_rotating)
			{
				ResetConfirmRotate();
			}
			if(_isCanceling)
			{
				ResetRotate();
			}
		}
			


		/// <summary>
		/// 点击确认按钮 如果正在旋转，立刻转退出时的角度并生成
		/// </summary>
		public bool ResetConfirmRotate()
		{
			if (_rotating)
			{
				// Remaining signed angle to a full quarter turn. Example: _currAngle 30 with ratio
				// 1 gives 60. Clearing _rotating first guarantees that the commit block below
				// runs.
				var distance = (MaxAngle - Mathf.Abs(_currAngle))*_rotateRatio;
				_rotating = false;
				_isCanceling = false;

				UpdateGoRotate (distance, true);
				_currAngle += distance;

				if (_rotating == false)
				{
					UpdateRotateData (_clockwise);
					_currAngle = 0;
					_rotateRatio = 1f;
					RotateSpeed = 150f;
					if (_rotateDoneAction != null) 
					{
						_rotateDoneAction ();
						_rotateDoneAction = null;
					}
					if(rotateEffect!=null)
					{
						ResourceManager.Instance.DestroyGameObject(rotateEffect.gameObject);
						rotateEffect = null;
					}
					RubikMgr.Instance.RubikInstance.UpdateTripleEffect();
				}
				// Returns true only when a turn was in progress. Unlike UpdateLogic, this path
				// does not call ShowRubikRotateEffect.
				return true;
			}
			return false;
		}

		/// <summary>
		/// 在TurnBegin的时候去除异常角度
		/// </summary>
		public void ResetRotate()
		{
			// Acts only when no forward turn is animating. It undoes the partial angle in a single
			// step without driving the effect and without reordering the cubes.
			if (_currAngle != 0 && _rotating == false)
			{
				if (_currAngle > 0)
				{
					_rotateDirection = RotateDirection.ClockWise;
					_rotateRatio = -1f;

				}
				else
				{
					_rotateDirection = RotateDirection.AntiClock;
					_rotateRatio = 1f;
				}
				if(rotateEffect!=null)
				{
					ResourceManager.Instance.DestroyGameObject(rotateEffect.gameObject);
					rotateEffect = null;
				}
				UpdateGoRotate(-_currAngle, false);

				_currAngle = 0;
				_rotateRatio = 1f;
				RotateSpeed = 150f;
				_isCanceling = false;
				RubikMgr.Instance.RubikInstance.UpdateTripleEffect();
			}
		}

		/// <summary>
		/// 开始旋转layer之前一定要确保当前的角度为0的 开启旋转的时候 会刷新顶点数据
		/// </summary>
		public void Rotate(RotateAxis axis, RotateDirection direction , bool clockwise, System.Action act = null)
		{
			// A leftover angle in a different direction is snapped back first. In the same
			// direction the accumulated angle is kept, so UpdateLogic continues from where the
			// layer already stands.
			if (_currAngle != 0 && direction != _rotateDirection)
			{
				ResetRotate();
			}

			_rotateAxis = axis;
			_rotateDirection = direction;
			_clockwise = clockwise;
			_rotateDoneAction = act;

			// An axis other than X, Y or Z keeps the previous rotation vector.
			if (axis == RotateAxis.X)
			{
				_rotateVector = RubikDefine.VecRotateX;
			}

			if (axis == RotateAxis.Y)
			{
				_rotateVector = RubikDefine.VecRotateY;
			}

			if (axis == RotateAxis.Z)
			{
				_rotateVector =RubikDefine.VecRotateZ;
			}

			// AntiClock gives +1. Any other direction gives -1.
			if(direction==RotateDirection.AntiClock)
			{
				_rotateRatio = 1f;
			}
			else
			{
				_rotateRatio = -1f;
			}

			_rotating = true;
		}

		/// <summary>
		///  取消旋转只要更新角度的值 在Update里做处理
		/// </summary>
		public void CancelRotate()
		{
			// At zero angle there is nothing to animate, so the call only removes the rotate
			// effect.
			if (_currAngle != 0)
			{
				if (_currAngle > 0)
				{
					_rotateDirection = RotateDirection.ClockWise;
					_rotateRatio = -1f;

				}
				else
				{
					_rotateDirection = RotateDirection.AntiClock;
					_rotateRatio = 1f;
				}
				_isCanceling = true;
			}
			if(rotateEffect!=null)
			{
				ResourceManager.Instance.DestroyGameObject(rotateEffect.gameObject);
				rotateEffect = null;
			}
		}

		/// <summary>
		/// Applies an external angle immediately. The input is divided by 1000 and negated for
		/// ClockWise, so 45000 clockwise becomes -45. There is no clamp, no commit, and _rotating
		/// is not set, so UpdateLogic does not advance it. The method always returns 0.
		/// </summary>
		public float RotateAngle(RotateAxis axis, RotateDirection direction , bool clockwise, float angle)
		{
			_rotateAxis = axis;
			_rotateDirection = direction;
			angle = angle / 1000f;
			if (direction == RotateDirection.ClockWise) 
			{
				angle = angle * -1f;
			}

			if (axis == RotateAxis.X)
			{
				_rotateVector = RubikDefine.VecRotateX;
			}

			if (axis == RotateAxis.Y)
			{
				_rotateVector = RubikDefine.VecRotateY;
			}

			if (axis == RotateAxis.Z)
			{
				_rotateVector =RubikDefine.VecRotateZ;
			}

			// The recorded direction follows the sign of the new total angle, not the requested
			// direction.
			if(_currAngle + angle >0)
			{
				_rotateDirection = RotateDirection.AntiClock;
			}
			else
			{
				_rotateDirection = RotateDirection.ClockWise;
			}
			UpdateGoRotate(angle,true);
			_currAngle += angle;
			return 0;
		}

		private void UpdateRotateData(bool clockwise)
		{
			int[] rotateindex;
			if (clockwise)
			{
				rotateindex = RubikDefine.ClockWiseIndex;
			}
			else
			{
				rotateindex = RubikDefine.AntiClockIndex;
			}

			for (int i = 0; i < 8; i++)
			{
				_tempcubes[i] = _allcubes[i];
			}

			// rotateindex[i] is the new slot for the cube that was in slot i.
			for (int i = 0; i < 8; i++)
			{
				_allcubes[rotateindex[i]] = _tempcubes[i];
			}

			// IDs are read in the old order and written back in that same order, so each slot
			// keeps its ID while the cube objects move between slots.
			var ids = new int[8];
			for (int i = 0; i < 8; i++)
			{
				ids[i] = _tempcubes[i].ID;
			}
			for (int i = 0; i < 8; i++)
			{
				_allcubes[i].ID = ids[i];
			}

			RubikMgr.Instance.RubikInstance.ExchangeCube(_tempcubes, _allcubes, _type);


			// RotateFace rows 0..5 are used for clockwise turns, and rows type+6 are used for
			// anticlockwise turns.
			int rotateFaceIndex = _type;
			if (!clockwise)
			{
				rotateFaceIndex = rotateFaceIndex+6;
			}
			var rotateFaceRelated = RubikDefine.RotateFace[rotateFaceIndex];
			for (int i = 0; i < _allcubes.Length; i++)
			{
				_allcubes[i].UpdateRotateInfo(rotateFaceRelated,clockwise);
			}

			// Positions are updated from the _rotateAxis and _rotateDirection that were recorded
			// for this turn.
			UpdatePosVector();
			InputMgr.Instance.ClearCurrEffects();
		}

		private void HideBackItem()
		{
			for (int i = 0; i < _allcubes.Length; i++)
			{
				_allcubes[i].HideBackItem();
			}
		}

		private void UpdatePosVector()
		{
			for (int i = 0; i < _allcubes.Length; i++)
			{
				_allcubes[i].UpdatePosition(_rotateAxis, _rotateDirection);
			}
		}

		/// <summary>
		/// Each slot whose cube appears in `original` is replaced by the entry at the same index in
		/// `target`. Slots with no match are left unchanged.
		/// </summary>
		public void TryUpdateCube(Cube[] original, Cube[] target)
		{
			for (int i = 0; i < _allcubes.Length; i++)
			{
				Cube cube = _allcubes[i];
				for (int j = 0; j < original.Length; j++)
				{
					if (cube == original[j])
					{
						_allcubes[i] = target[j];
						break;
					}
				}
			}
		}

		/// <summary>
		/// The ring cubes and the center cube all turn by the same angle about _rotateVector, so
		/// the face moves as one piece.
		/// </summary>
		private void UpdateGoRotate(float angle, bool effect=true)
		{
			for (int i = 0; i < _allcubes.Length; i++)
			{
				_allcubes[i].UpdateRotateAngle(_rotateVector,angle);
			}
			_centerCube.UpdateRotateAngle(_rotateVector,angle);
			if (effect) EffectRotateAngle (angle);
		}

		public void AdjustDirection(int standface)
		{
			// Stand faces 2 and 1 re-orient the axis with two quarter turns each. Any other value
			// keeps it unchanged.
			if (standface == 2)
			{
				_direction = Quaternion.AngleAxis(-90, Vector3.forward) * _direction;
				_direction = Quaternion.AngleAxis( 90, Vector3.up) * _direction;
			}
			if (standface == 1)
			{
				_direction = Quaternion.AngleAxis(90, Vector3.right) * _direction;
				_direction = Quaternion.AngleAxis(90, Vector3.down) * _direction;
			}

			_path = new Vector3[8];
			_path[0] = _allcubes[0].GetFaceSurfacePos(_type);
			int index = 1;
			for (int i = 7; i > 0; i--)
			{
				_path[index] = _allcubes[i].GetFaceSurfacePos(_type);
				index++;
			}

			_datapath = new Vector3[8];
			for (int i = 0; i < 8; i++)
			{
				_datapath[i] = _allcubes[i].GetFaceSurfacePos(_type);
			}

			// The stand direction is derived from the adjusted _direction, so it must be computed
			// after the re-orientation above.
			InitStandDirecton ();
		}
			
		/// <summary>
		/// Depends on _path and on the adjusted _direction from AdjustDirection. The tower is
		/// parented to the center cube's object so that it follows the layer's turns.
		/// </summary>
		public void InitPlayer(int local,Player p)
		{
			_player = p;
			_player.SetPath(_path);

			if (_direction == Vector3.back)
			{
				p.Model.transform.RotateAround(p.Model.transform.position, Vector3.right, -90);
				p.Tower.transform.RotateAround(p.Tower.transform.position, Vector3.right, -90);
			}

			if (_direction == Vector3.left)
			{
				p.Model.transform.RotateAround(p.Model.transform.position, Vector3.forward, 90);
				p.Tower.transform.RotateAround(p.Tower.transform.position, Vector3.forward, 90);
			}

			var facepos = _allcubes[p.FaceId].GetFaceSurfacePos(_type);
			p.Model.transform.position = facepos;
			// The model faces the previous slot, wrapping around: FaceId 0 looks toward slot 7.
			var last = p.FaceId-1;
			if(last<0) last = 7; 
			var lookpos = _allcubes[last].GetFaceSurfacePos(_type);
			p.Model.transform.LookAt(lookpos, _direction);

			var pos = RubikUtils.GetTowerPosition(local,p.SquareId);
			p.Tower.transform.position = pos;
			Vector3 towerdirection = RubikMgr.Instance.RubikInstance.GetLayerAxis(p.TowerToward);
			p.Tower.transform.LookAt(p.Tower.transform.position+towerdirection, _direction);
			p.Tower.transform.parent =_centerCube.ShowGO.transform;
		}

		/// <summary>
		/// 重置Layer数据 操作完回到初始位置后做调用 
		/// </summary>
		public void ResetLayer()
		{
			// Does nothing when no player has been set. It re-places and re-aims the model and
			// re-aims the tower, but does not move the tower's position.
			if (_player == null) return;
			var facepos = _allcubes[_player.FaceId].GetFaceSurfacePos(_type);
			_player.Model.transform.position = facepos;
			var last = _player.FaceId-1;
			if(last<0) last = 7; 
			var lookpos = _allcubes[last].GetFaceSurfacePos(_type);
			_player.Model.transform.LookAt(lookpos, _direction);

			Vector3 towerdirection = RubikMgr.Instance.RubikInstance.GetLayerAxis(_player.TowerToward);
			_player.Tower.transform.LookAt(_player.Tower.transform.position+towerdirection, _direction);
		}


		/// <summary>
		/// 给光背面创建危险标记
		/// </summary>
		public void CreateFaceItem(int index, int itemid)
		{ 
			Cube cube = _allcubes[index];
			cube.CreateFaceItem(_type,itemid,_direction);
		}

		public int GetCubeIndex(CubeMono mono)
		{
			for (int i = 0; i < _allcubes.Length; i++)
			{
				Cube cube = _allcubes[i];
				if(cube.SameCube(mono)) return i;
			}
			return -1;
		}

		public Face GetFace(int index)
		{
			Cube cube = _allcubes[index];
			return cube.GetFace(_type);
		}
			
		public Cube GetCube(int index)
		{
			return _allcubes[index];
		}

		public bool CheckCubeIsCenterCube(CubeMono mono)
		{
			if (mono.CubeID == _centerCube._cubeMono.CubeID)
			{
				return true;
			}
			return false;
		}

		public void ResetCubeShowItem(int index)
		{ 
			Cube cube = _allcubes[index];
			cube.ResetFaceShowItem(_type);
		}

		/// <summary>
		/// 跟换伤害危险标记
		/// </summary>
		public void UpdateItem(int index,int itemid,int _createEff = 0)
		{ 
			Cube cube = _allcubes[index];
			cube.UpdateFaceItem(_type,itemid,Axis,_createEff);
		}

		/// <summary>
		/// 跟换道具逻辑管理器
		/// </summary>
		public void UpdateEventItem(int index,int eventitemid)
		{
			Cube cube = _allcubes[index];
			cube.UpdateFaceEvent(_type,eventitemid,Axis);
		}
			
		public void CreateEventItem(int index, int itemid )
		{
			Cube cube = _allcubes[index];
			cube.CreateFaceEventItem(_type,itemid,Axis);
		}

		public GameObject GetPropItem(int index,int pid)
		{
			Cube cube = _allcubes[index];
			return cube.GetFaceEventProp(_type,pid);
		}
			
		public Vector3 GetFacePos(int index)
		{
			Cube cube = _allcubes[index];
			return cube.GetFaceSurfacePos(_type);
		}

		public void UpdateTripleInfo()
		{
			// Only types 0 to 2 are checked for triples.
			if (_type > 2) return;

			// The odd slots 1, 3, 5 and 7 act as middles. Slot 7's right neighbour wraps around to
			// slot 0.
			for (int i = 1; i < 8; i+=2)
			{
				Cube cube = _allcubes[i];
				int itemId = cube.GetFaceItem(_type);

				if(itemId>0)
				{
					int left = i-1;
					int right = i+1;
					if(left<0) left = 7;
					if(right>7)right = 0;

					// A triple needs the same positive item on all three faces, with all three
					// shown. The effect points from the middle toward its right neighbour. In
					// every other case the middle's triple effect is turned off.
					if(_allcubes[left].GetFaceItem(_type)==itemId && _allcubes[right].GetFaceItem(_type)==itemId && _allcubes[left].GetFace(_type).ShowItem && cube.GetFace(_type).ShowItem && _allcubes[right].GetFace(_type).ShowItem)
					{
						Vector3 direction = Vector3.Normalize(_allcubes[right].GetFaceSurfacePos(_type) - cube.GetFaceSurfacePos(_type));
						if(i==1||i==5)
						{
							cube.CreateTripleEffect(direction,_type,Axis,true);
						}
						else
						{
							cube.CreateTripleEffect(direction,_type,Axis,true);
						}
					}
					else
					{
						cube.CreateTripleEffect(Vector3.zero,_type,Axis,false);
					}
				}
				else
				{
					cube.CreateTripleEffect( Vector3.zero,_type,Axis,false);
				}
			}
		}

		public int GetFaceItem(int index)
		{
			return _allcubes[index].GetFaceItem(_type);
		}

		public int GetFaceEventProp(int index)
		{
			return _allcubes[index].GetFace(_type).EventItemId;
		}

		public void HideTripleInfo()
		{
			for (int i = 0; i < _allcubes.Length; i++)
			{
				_allcubes[i].HideTripleEffect();
			}
		}

		public void EventPropTriple(int index)
		{
			int left = index-1;
			if(left<0) left = 7;
			int right = index+1;
			if(right>7)right = 0;
			Cube midcube = _allcubes[index];
			Cube leftcube = _allcubes[left];
			Cube rightcube = _allcubes[right];
			// Only a middle face with a nonzero event item triggers this. The three cubes are
			// handed to SyncRemoveEventProp through the "SyncEventProp" timer.
			if(midcube.GetFace(_type).EventItemId!=0)
			{
				int eventid = midcube.GetFace(_type).EventItemId;
				TimeManager.Instance.GetTimer("SyncEventProp").RegistCallBack(1f,1,SyncRemoveEventProp,new List<Cube>(){midcube,leftcube,rightcube},true);

				string Animation = Data.Event_props[eventid].triple_effect;
				// The animation plays only when triple_effect is a non-empty string.
				if(Animation.Length>0)
				{
					Vector3 direction = Vector3.Normalize(_allcubes[right].GetFaceSurfacePos(_type) - midcube.GetFaceSurfacePos(_type));
					midcube.PlayFaceEffect(Axis,direction,Animation,_type);
				}
			}
		}

		public void SyncRemoveEventProp(object o)
		{
			// Expects the List<Cube> registered in EventPropTriple. Each cube's event item on this
			// face is set to 0.
			List<Cube> list = o as List<Cube>;
			for (int i = 0; i < list.Count; i++) 
			{
				list[i].UpdateFaceEvent(_type,0,Axis);
			}
		}
			
		public Vector3 GetCubeFaceCenterPos(int index)
		{
			Cube cube = AllCubes[index];
			return cube.GetFaceCenterPos(_type);
		}

		public bool ContainCube(Cube cube)
		{
			for (int i = 0;i < AllCubes.Length;i++)
			{
				if(AllCubes[i]==cube)
				{
					return true;
				}
			}
			return false;
		}

		public GameObject ShowAttackEffect()
		{
			// The effect is loaded once and cached. Later calls return the same object without
			// re-aiming the arrow.
			if(attackEffect!=null)
			{
				return attackEffect.gameObject;
			}
			string Animation = Data.Props[(int)PropType.Attack].select_effect;
			attackEffect = ResourceManager.Instance.LoadGameObject("effect/"+Animation,Animation).transform;
			BattleBase battle = BattleManager.Instance.CurrentBattle;

			attackEffect.rotation = Quaternion.identity;
			attackEffect.Find("Arrow").rotation = battle.LocalPlayer.Tower.transform.rotation;

			RubikUtils.RotateGameobject(Vector3.zero,attackEffect.Find("Areas").gameObject,this.Axis);

			return attackEffect.gameObject;
		}


		public void EffectRotateAngle(float angle)
		{
			// The effect is created on first use at the center cube and reused on every frame of
			// the turn. It is destroyed when a turn, cancel or snap ends.
			if(rotateEffect==null)
			{
				string Animation = Data.Props[(int)PropType.Rotation].use_effect;
				rotateEffect = ResourceManager.Instance.LoadGameObject("effect/"+Animation,Animation).transform;
				rotateEffect.position = _centerCube.CenterPos;
				rotateEffect.rotation = Quaternion.identity;
				RubikUtils.RotateGameobject(rotateEffect.gameObject,Axis);
			}
			rotateEffect.RotateAround(rotateEffect.position, _rotateVector, angle);
		}

			
		private void InitStandDirecton()
		{
			// Y_Plus is the default. It covers up and any direction that matches none of the
			// checks below.
			_StandDirection = StandDirection.Y_Plus;
			if (_direction == Vector3.back)
			{
				_StandDirection = StandDirection.Z_Minus;
			}
			if (_direction == Vector3.left)
			{
				_StandDirection = StandDirection.X_Minus;
			}
			if (_direction == Vector3.forward)
			{
				_StandDirection = StandDirection.Z_Plus;
			}

			if (_direction == Vector3.right)
			{
				_StandDirection = StandDirection.X_Plus;
			}

			if (_direction == Vector3.down)
			{
				_StandDirection = StandDirection.Y_Minus;
			}
		}
	}
}
