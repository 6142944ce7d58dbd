namespace Fsm
{
    /// <summary>
    /// The view of a state machine that its states receive.
    /// </summary>
    public interface IFsm<T> where T : class
    {
        string Name { get; }

        T Owner { get; }

        FsmState<T> CurrentState { get; }

        bool IsRunning { get; }

        void ChangeState(string stateName);
    }
}
