/*
 * Shared base for the startup states driven by a GameManager FSM. The string constants are the
 * state names that subclasses return from name and pass to ChangeState, so states are looked up by
 * these strings. OnInit stores the machine in _fsm for calls made outside OnEnter, such as from
 * coroutines and UI callbacks.
 */
using Fsm;

namespace ELMEREX
{
    public abstract class GameState : FsmState<GameManager>
    {
        public const string UnCompress = "UnCompress";

        public const string CheckVersion = "CheckVersion";

        public const string UpdateRes = "UpdateResource";

        public const string LoadRes = "LoadResource";

        public const string EnterGame = "EnterGame";

        public const string Relauch = "Relauch"; 

        protected IFsm<GameManager> _fsm;

        protected internal override void OnInit(IFsm<GameManager> fsm)
        {
            _fsm = fsm;
            base.OnInit(fsm);
        }

        protected internal override void OnEnter(IFsm<GameManager> fsm)
        {
            base.OnEnter(fsm);
        }

        protected internal override void OnLeave(IFsm<GameManager> fsm, bool isShutdown)
        {
            base.OnLeave(fsm, isShutdown);
        }

        protected internal override void OnUpdate(IFsm<GameManager> fsm, float elapseSeconds)
        {
            base.OnUpdate(fsm, elapseSeconds);
        }

        protected internal override void OnDestroy(IFsm<GameManager> fsm)
        {
            base.OnDestroy(fsm);
        }
    }
}
