/*
 * Common base for a player in a battle: it holds a network id, a type, the movement flag and the
 * protobuf role record, plus the model and tower objects that subclasses assign. Role getters read
 * optional protobuf fields with GetValueOrDefault, so an unset face, square or tower direction
 * reads as 0. Every role getter needs _pbRole to be set.
 */
using protobuf;
using UnityEngine;


namespace ELMEREX
{
    public enum PlayerType
    {
        Local,
        Remote,
        WithOutNet,
        Bot,
    }
    public abstract class PlayerBase
    {
        //Network player Id
        public int NetViewId;

        public global::PlayerType Type;

        protected bool _isMoving;

        protected pbRole _pbRole;

        protected GameObject _model;

        protected GameObject _tower;

        public abstract bool IsLocal
        {
            get;
        }

        public virtual bool IsMoving
        {
            get { return _isMoving; }
        }

        public virtual pbRole RoleData
        {
            get { return _pbRole; }
        }

        public virtual GameObject Model
        {
            get { return _model; }
        }

        public GameObject Tower
        {
            get { return _tower; }
        }

        public int FaceId
        {
            get
            {
                return _pbRole.face_id.GetValueOrDefault();
            }
        }

        public int SquareId
        {
            get
            {
                return _pbRole.square_id.GetValueOrDefault();
            }
        }

        public int TowerToward
        {
            get { return _pbRole.tower_toward.GetValueOrDefault(); }
        }

        public virtual void Init()
        {

        }

        public virtual void Update(float delta)
        {
        }

        public virtual void OnDestroy()
        { }

        /// <summary>
        /// A negative itemid sums the values of all goods. Otherwise it returns the value of the
        /// first entry whose key matches, or 0 when none does. Visited entries must have their key
        /// and value set, since .Value on an empty nullable throws.
        /// </summary>
        public int GetItemCount(int itemid = -1)
        {
            int all = 0;
            if (itemid < 0)
            {
                foreach (pbKv k in _pbRole.goods_list)
                {
                    all += k.value.Value;
                }
            }
            else
            {
                foreach (pbKv k in _pbRole.goods_list)
                {
                    if (k.key.Value == itemid)
                    {
                        all = k.value.Value;
                        break;
                    }
                }
            }
            return all;
        }
    }

}
