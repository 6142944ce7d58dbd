/*
 * One of a block's six faces. It keeps a type, a world-space center and an outward normal,
 * rotating both in step with its block, and holds at most one pooled item and one pooled event
 * item. Items are placed along the normal using theme offsets: ItemPos is above the center,
 * ItemSurfacePos above the item and EffectPos above that. Replacing an item returns the old object
 * to ItemPoolMgr before taking a new one, and _showItem decides whether items are visible. Create
 * must run first, since it loads the offsets, sets the geometry, finds the collider and records
 * the parent used for placement.
 */
using UnityEngine;
namespace ELMEREX{
    //立方体的面
    public class Face
    {
        /// <summary>
        /// The type starts as the construction index 0..5 and is remapped by UpdateFaceType after
        /// turns.
        /// </summary>
        private int _type;
        private Vector3 _centerPos;//面的中心点坐标(相对世界坐标系)
        private Vector3 _normal;//法线方向
        /// <summary>
        /// The collider is found by prefix plus type and renamed whenever the type changes.
        /// </summary>
        private GameObject _collide = null;//击打它的时候的包围盒
                                         
        private Quaternion rotation;//面的旋转方向

        private int _initIndex = 0;//面的初始位置
        

        private int _itemid;//设置到这个面的物品ID
        private int _eventItemid;//设置到这个面的事件物品ID

        private bool _showItem = true;//显示物品
        /// <summary>
        /// The pooled item instance, whose id is _itemid. It goes back to the pool under that id
        /// when replaced.
        /// </summary>
        private GameObject itemGO;//缓存的物体
        private GameObject eventItemGO;//缓存的事件物体
		/// <summary>
		/// This holds the last refresh effect kept by UpdateItem or OnlyShowItem. The one
		/// UpdateItem spawns with effect flag 0 is not kept.
		/// </summary>
		private GameObject _refreshEffect;
        /// <summary>
        /// CreateTripleEffect loads this on demand and shows it, HideTripleEffect hides it, and
        /// Destroy destroys it.
        /// </summary>
        private GameObject _tripleEffect;

        /// <summary>
        /// The parent for items and event items. Any non-null parent argument replaces it.
        /// </summary>
        private GameObject cubeParent;

        /// <summary>
        /// Theme offsets read in Create and stacked along the normal by ItemPos, ItemSurfacePos and
        /// EffectPos.
        /// </summary>
        private float item_pos_offset;
        private float item_height;
        private float effect_offset;




        public Face(int type)
        {
            _type = type;
        }
        //面的类型
        public int FaceType
        {
            get { return _type; }
            set
            {
                _type = value;
            }
        }

        public Vector3 CenterPos
        {
            get
            {
                return _centerPos;
            }
        }
        public Quaternion Rotation
        {
            get
            {
                return rotation;
            }
        }
        public int Itemid { get { return _itemid; } }

        public int EventItemId
        {
            get
            {
                return _eventItemid;
            }
        }
        public GameObject EventItemGo
        {
            get
            {
                return eventItemGO;
            }
        }
        public bool ShowItem
        {
            get
            {
                return _showItem;
            }
        }
        //载物坐标
        public Vector3 ItemPos
        {
            get
            {
                // With center c, normal n and offsets a, h and e, ItemPos is c + a·n,
                // ItemSurfacePos is c + (a + h)·n and EffectPos is c + (a + h + e)·n.
                return _centerPos + (_normal * item_pos_offset);
            }
        }

        //载物表面坐标
        public Vector3 ItemSurfacePos
        {
            get
            {
                return ItemPos + (_normal * item_height);
            }
        }

        //Effect坐标
        public Vector3 EffectPos
        {
            get
            {
                return ItemSurfacePos + (_normal * effect_offset);
            }
        }


        public void Create(int index, Vector3 cubepos, GameObject parent)
        {
            config_theme a = BattleManager.Instance.CurrentBattle.GetTheme();

            item_pos_offset = a.item_pos_offset;
            item_height = a.item_height;
            effect_offset = a.effect_offset;

            _initIndex = index;
            // Types 0 to 5 face up, back, left, forward, right and down, and the center sits
            // FaceOffset out along that direction. Type 1 is also shifted by deltaOffset on z. Any
            // other type leaves center and normal at zero.
            switch (_type)
            {
                case 0:
                    _centerPos = new Vector3(cubepos.x, cubepos.y + RubikDefine.FaceOffset, cubepos.z);
                    _normal = Vector3.up;
                    break;
                case 1:
                    _centerPos = new Vector3(cubepos.x, cubepos.y, cubepos.z - RubikDefine.FaceOffset+RubikDefine.deltaOffset);
                    _normal = Vector3.back;
                    break;
                case 2:
                    _centerPos = new Vector3(cubepos.x - RubikDefine.FaceOffset, cubepos.y, cubepos.z);
                    _normal = Vector3.left;
                    break;
                case 3:
                    _centerPos = new Vector3(cubepos.x, cubepos.y, cubepos.z + RubikDefine.FaceOffset);
                    _normal = Vector3.forward;
                    break;
                case 4:
                    _centerPos = new Vector3(cubepos.x + RubikDefine.FaceOffset, cubepos.y, cubepos.z);
                    _normal = Vector3.right;
                    break;
                case 5:
                    _centerPos = new Vector3(cubepos.x, cubepos.y - RubikDefine.FaceOffset, cubepos.z);
                    _normal = Vector3.down;
                    break;
                default:
                    break;
            }
            // The collider child is named prefix plus type, the same scheme UpdateFaceType uses
            // when renaming.
            string colliderName = RubikDefine.prefixFaceName + _type.ToString();
            _collide = GoUtils.FindChild(parent.transform, colliderName);

		
            // A new face starts empty, with items shown.
            _itemid = 0;
            _eventItemid = 0;
            _showItem = true;

            cubeParent = parent;
        }



        //销毁
        public void Destroy()
        {
            // Item references are cleared. Of the objects held here, only the triple effect is
            // destroyed.
            itemGO = null;
            eventItemGO = null;

            _collide = null;

            if(_tripleEffect!=null)
            {
                GameObject.DestroyImmediate(_tripleEffect);
                _tripleEffect = null;
            }

        }

        public void BombUp()
        {
            if (itemGO != null)
            {
                // Id 0 returns the pooled item and leaves the face empty. Clearing _showItem
                // afterwards keeps later items inactive until OnlyShowItem shows them.
                UpdateItem(0, Vector3.zero,0, null);
            }

            if (eventItemGO != null)
            {
                UpdateEventItem(0,Vector3.zero,null);
            }

            _showItem = false;

        }

        //在立方体旋转完了之后，矫正位置
        //矫正位置 standFace
        public void AdjustPosition(int standface)
        {
            // This applies the same two fixed quarter turns as Cube.AdjustPosition to both center
            // and normal, so the normal stays outward.
            if (standface == 2)
            {
                _centerPos = Quaternion.AngleAxis(-90f, Vector3.forward) * _centerPos;//竖直摄像机
                _centerPos = Quaternion.AngleAxis(90f, Vector3.up) * _centerPos;
                _normal = Quaternion.AngleAxis(-90f, Vector3.forward) * _normal;//竖直摄像机
                _normal = Quaternion.AngleAxis(90f, Vector3.up) * _normal;
            }
            if (standface == 1)
            {
                _centerPos = Quaternion.AngleAxis(90f, Vector3.right) * _centerPos; //侧面摄像机
                _centerPos = Quaternion.AngleAxis(90f, Vector3.down) * _centerPos;
                _normal = Quaternion.AngleAxis(90f, Vector3.right) * _normal; //侧面摄像机
                _normal = Quaternion.AngleAxis(90f, Vector3.down) * _normal;
            }
        }

        public void UpdatePosition(float angle, Vector3 axis)  //方块位置旋转
        {
            // Center and normal get the same rotation that Cube.UpdatePosition applies to the
            // block center.
            _centerPos = Quaternion.AngleAxis(angle, axis) * _centerPos;
            _normal = Quaternion.AngleAxis(angle, axis) * _normal;
        }

        //创建物品
        public void UpdateItem(int itemid, Vector3 direction,int _createEff = 0,GameObject parent = null)
        {
            // Flag 1 spawns a refresh effect before the id check, so it appears even when the item
            // is unchanged. Flag 0 spawns an untracked one only when a new item is placed. Flag 2
            // spawns none.
            if (_showItem && itemid > 0 && _createEff == 1)
            {
                _refreshEffect = ResourceManager.Instance.LoadGameObject("effect/vfx_common_refresh", "vfx_common_refresh");
				_refreshEffect.transform.position = EffectPos;
                RubikUtils.RotateGameobject(_refreshEffect, direction);
            }
            // The same id, including 0 over an empty face, leaves the item untouched.
            if (itemid == _itemid)
            {
                return;
            }

            if (itemGO != null)
            {
                // The old object goes back under the old id before _itemid is replaced.
                ItemPoolMgr.Instance.RestoreItem(_itemid,itemGO);
                itemGO = null;
            }

            _itemid = itemid;

            if(parent!=null)
            {
                cubeParent = parent;
            }
            

            // Zero or negative ids leave the face empty.
            if (itemid > 0)
            {
                itemGO = ItemPoolMgr.Instance.GetItem(itemid);
                RubikUtils.RotateGameobject(itemGO, direction);
                // The item is placed at ItemPos in world space, then reparented with that world
                // position kept.
                itemGO.transform.position = ItemPos;
                itemGO.transform.SetParent(cubeParent.transform,true);

                
				if (_showItem && _createEff == 0)
				{
					var motion = ResourceManager.Instance.LoadGameObject("effect/vfx_common_refresh", "vfx_common_refresh");
					motion.transform.position = EffectPos;
                    RubikUtils.RotateGameobject(motion, direction);
				}
                
            }

            // This applies _showItem to the new item, so a face hidden by BombUp or
            // OnlyShowItem(false) gets an inactive item.
            CheckItemShow();
        }

        public void UpdateEventItem(int eventItemid, Vector3 direction,GameObject parent = null,bool _destroy = true)
        {
            // The same id returns early, so the pool is not touched.
            if (_eventItemid == eventItemid)
            {
                return;
            }


            // With _destroy false, the old object is neither returned nor dropped. The id changes,
            // but eventItemGO keeps pointing at the old object unless a new event item replaces
            // it.
            if (eventItemGO != null && _destroy)
            {
                ItemPoolMgr.Instance.RestoreItem(EventItemId,eventItemGO);
                eventItemGO = null;
            }

            _eventItemid = eventItemid;

            if (parent != null)
            {
                cubeParent = parent;
            }

            if (_eventItemid > 0)
            {
                eventItemGO = ItemPoolMgr.Instance.GetEventItem(eventItemid);
                RubikUtils.RotateGameobject(eventItemGO, direction);
                // Event items sit at ItemSurfacePos, on top of the regular item.
                eventItemGO.transform.position = ItemSurfacePos ;
                eventItemGO.transform.SetParent(cubeParent.transform,true);
            }
        }

        public void TriggerEventItem(bool _destroy = true)
        {
            if (eventItemGO != null)
            {
                // The event item is cleared only if one exists, and _destroy is passed through.
                UpdateEventItem(0,Vector3.back,null,_destroy);
            }
        }



        public void UpdateFaceType(int type)
        {
            _type = type;
            if (_collide != null)
            {
                // The collider's name keeps encoding the current type.
                _collide.name = RubikDefine.prefixFaceName + _type.ToString();
            }
        }



        //不显示 但是存储
        public void HideItem()
		{
            // Items are cleared only when the current fight rule's back-clear flags equal 1. With
            // other values, the face keeps its items and their visibility.
            FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");

            FightModel fmodel = fp.GetModel();

            protobuf.pbFightRule cur_rule = fmodel.RubikCube.rule;

			//首先是背面清除规则
			if (cur_rule.prop_back_clear == 1)
            {
				if (_itemid > 0 && itemGO!=null)
				{
					UpdateItem(0, Vector3.back,0,null);
				}
            }

			if (cur_rule.event_prop_back_clear == 1)
			{
				if (_eventItemid > 0 && eventItemGO!=null)
				{
					UpdateEventItem(0,Vector3.back,null);
				}
			}

		}

        //隐藏
        private void CheckItemShow()
        {
            // An id with no object behind it is reset to 0.
            if (_itemid > 0)
            {
                if (itemGO != null)
                {
                    itemGO.SetActive(_showItem);
                }
                else
                {
                    _itemid = 0;
                }
            }
        }

        public void OnlyShowItem(bool _show,bool _showRefreshEff=false)
        {
            // Objects are toggled only when an item is present, but _showItem is always updated,
            // which affects items placed later.
            if (_itemid >0 &&itemGO!=null)
            {

                itemGO.SetActive(_show);

				if (_refreshEffect != null)
				{
					_refreshEffect.SetActive(_show);
				}

                // With the refresh flag set, the current refresh effect is replaced by a new one
                // at EffectPos, oriented along the normal.
                if (_showRefreshEff)
                {
                    if (_refreshEffect!=null)
                    {
                        ResourceManager.Instance.DestroyGameObject(_refreshEffect);
                    }
                    _refreshEffect = ResourceManager.Instance.LoadGameObject("effect/vfx_common_refresh", "vfx_common_refresh");
                    _refreshEffect.transform.position = EffectPos;
                    RubikUtils.RotateGameobject(_refreshEffect,_normal);
                }
                
            }
            _showItem = _show;
        }

        public void PlayerEffect(Vector3 direction, Vector3 facedirection,string res)
        {
            GameObject effect = ResourceManager.Instance.LoadGameObject("effect/" + res, res);
			if (effect != null)
			{

                // The effect isn't stored. This overload orients it by two directions, while the
                // other overload uses the normal and returns the object, which may be null.
                RubikUtils.RotateGameobject(effect, direction, facedirection);
                effect.transform.position = EffectPos;


            }
        }

        public GameObject PlayerEffect(string res)
        {
            GameObject effect = ResourceManager.Instance.LoadGameObject("effect/" + res, res);
			if (effect != null)
			{

                RubikUtils.RotateGameobject(effect,_normal);
                effect.transform.position = EffectPos;
			}

            return effect;
        }

        public void CreateTripleEffect(Vector3 selfdirec, GameObject parent, Vector3 direction,bool create)
        {
            if (create)
            {
                // An existing effect is simply reactivated. Otherwise, one is loaded only when the
                // face has an item whose Props entry names a non-empty triple_effect.
                if (_tripleEffect != null)
                {
                    _tripleEffect.SetActive(true);
                }
                else
                {
                    if (_itemid > 0)
                    {
                        string res = Data.Props[_itemid].triple_effect;

                        if (res.Length > 0)//存在这个特效
                        {
                            if(_tripleEffect==null)
                            {
                                _tripleEffect = ResourceManager.Instance.LoadGameObject("effect/" + res, res);
                                RubikUtils.RotateGameobject(_tripleEffect, direction, selfdirec);
                                _tripleEffect.transform.position = EffectPos;
                                // The effect is parented under the given object, with its world
                                // position kept.
                                _tripleEffect.transform.SetParent(parent.transform, true);
                            }

                        }
                    }
                }
            }
            else
            {
                // When create is false, the effect is destroyed immediately instead of hidden as
                // HideTripleEffect does.
                if (_tripleEffect != null)
                {
                    GameObject.DestroyImmediate(_tripleEffect);
                }
            }
        }

        public void HideTripleEffect()
        {
            if (_tripleEffect != null)
            {
                _tripleEffect.SetActive(false);
            }
        }

        public GameObject GetEventGO(int pid=0)
        {
            // A pid of 0 matches any event item; otherwise pid must equal the current event item
            // id.
            if (pid == EventItemId || pid==0)
            {
                if (eventItemGO != null)
                {
                    return eventItemGO;
                }
            }
        

            return null;
        }
    }
}
