namespace Fsm
{
    /// <summary>
    /// Base of every state. A state is found by its name, so each state of one machine needs its
    /// own name.
    /// </summary>
    public abstract class FsmState<T> where T : class
    {
        public virtual string name
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Called once, when the machine is created.
        /// </summary>
        protected internal virtual void OnInit(IFsm<T> fsm)
        {
        }

        protected internal virtual void OnEnter(IFsm<T> fsm)
        {
        }

        protected internal virtual void OnUpdate(IFsm<T> fsm, float elapseSeconds)
        {
        }

        /// <summary>
        /// isShutdown is true when the machine is destroyed while in this state.
        /// </summary>
        protected internal virtual void OnLeave(IFsm<T> fsm, bool isShutdown)
        {
        }

        /// <summary>
        /// Called once, when the machine is destroyed.
        /// </summary>
        protected internal virtual void OnDestroy(IFsm<T> fsm)
        {
        }

        /// <summary>
        /// Leaves this state and enters the named one; this may be called from OnEnter.
        /// </summary>
        protected void ChangeState(IFsm<T> fsm, string stateName)
        {
            fsm.ChangeState(stateName);
        }
    }
}
