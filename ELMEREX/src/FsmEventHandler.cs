/// <summary>
/// Handler given the IFsm&lt;T&gt;, a sender and user data; T must be a class.
/// </summary>
public delegate void FsmEventHandler<T>(IFsm<T> fsm, object sender, object userData) where T : class;
