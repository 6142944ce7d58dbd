/*
 * Base for single fight effects. The constructor keeps the protobuf effect and looks up the acting
 * player from user_id and the target player from target_id in the current battle. Update runs
 * Logic on the first call after IsStart is set, then marks the effect complete through Dispose.
 * Subclasses override Logic for their work, and Update, SetData or StartEffect where they need
 * more.
 */
using protobuf;

namespace ELMEREX
{
    public class EffectBase
    {
        protected protobuf.pbFightEffect fightEffect;

        //假装外部传入的另一个player是targetPlayer
        protected Player myPlayer;
        protected Player oppPlayer;

        protected protobuf.pbFightCmd cmd;

        public EffectBase(pbFightEffect fe)
        {
            // A null effect leaves fightEffect and both players null.
            if (fe == null)
            {
                return;
            }

            this.fightEffect = fe;
            BattleBase battle = BattleManager.Instance.CurrentBattle;
            
            if (fe.user_id.HasValue)
            {
                myPlayer = battle.GetPlayer(fe.user_id.Value);
            }
            // Each player is looked up only if its id is present, so either may stay null.
            if (fe.target_id.HasValue)
            {
                oppPlayer = battle.GetPlayer(fe.target_id.Value);
            }
        }
        public bool IsComplete
        {
            get { return _isComplete; }
            set { _isComplete = value; }
        }
        bool _isComplete = false;
        bool _isStart = false;

        public virtual bool IsStart
        {
            get
            {
                return _isStart;
            }

            set
            {
                _isStart = value;
            }
        }

        public virtual void Logic()
        {

        }

        /// <summary>
        /// Returns false before start and true once complete; otherwise a single pass runs Logic
        /// and completes, so Logic runs at most once through this method.
        /// </summary>
        public virtual bool Update(float delta)
        {
            if (!IsStart)
            {
                //未开始播放
                return false;
            }

            if (IsComplete)
            {
                return true;
            }

            Logic();
            IsComplete = true;
            Dispose();
            return IsComplete;
        }

        public virtual void Dispose()
        {
            IsComplete = true;
        }

        public virtual void SetData(params object[] objs)
        {
            if (objs == null)
            {
                return;
            }
        }

        public virtual void StartEffect()
        {

        }
    }
}
