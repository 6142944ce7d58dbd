
/*
 * Base class for the states of a RubikBattle state machine. It keeps the machine it is initialised
 * with in _fsm, and its other lifecycle overrides only call the base class.
 */
namespace ELMEREX
{
    /// <summary>
    /// 顶层状态基类
    /// </summary>
    public abstract class RubikBattleState : FsmState<RubikBattle>
    {
        /// <summary>
        /// State name constants; Fight and FastInit match the name properties of FightState and
        /// FastInitState.
        /// </summary>
        public const string Preload = "Preload";
        public const string Transition = "Transition";
        public const string Prepare = "Prepare";
        public const string Fight = "Fight";
        public const string Finish = "Finish";
        public const string FastInit = "FastInit";

        /// <summary>
        /// Assigned in OnInit before the base call, so subclasses can reach the machine outside
        /// callbacks that receive it.
        /// </summary>
        protected IFsm<RubikBattle> _fsm = null;

        protected RubikBattleState() : base()
        {
        }

        protected internal override void OnInit(IFsm<RubikBattle> fsm)
        {
            _fsm = fsm;
            base.OnInit(fsm);
        }

        protected internal override void OnEnter(IFsm<RubikBattle> fsm)
        {
            base.OnEnter(fsm);
        }

        protected internal override void OnLeave(IFsm<RubikBattle> fsm, bool isShutdown)
        {
            base.OnLeave(fsm, isShutdown);
        }

        protected internal override void OnUpdate(IFsm<RubikBattle> fsm, float elapseSeconds)
        {
            base.OnUpdate(fsm, elapseSeconds);
        }

        protected internal override void OnDestroy(IFsm<RubikBattle> fsm)
        {
            base.OnDestroy(fsm);
        }
    }
}
