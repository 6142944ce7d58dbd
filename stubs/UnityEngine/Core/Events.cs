// Part of the stand-in for the Unity engine: UnityEngine.Events (UnityEvent, UnityAction; listeners set in the inspector).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // A listener set in the inspector: the method of that name, without arguments, of the scripts on the target's object
    // (in a prefab, the path of that object).
    [Serializable]
    public class PersistentCall
    {
        public Component m_Target;
        public string m_MethodName;
    }

    [Serializable]
    public class PersistentCallGroup
    {
        public List<PersistentCall> m_Calls = new List<PersistentCall>();
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal PersistentCallGroup m_PersistentCalls = new PersistentCallGroup();
        internal readonly List<Delegate> m_Calls = new List<Delegate>();
        protected void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.m_Calls)
                call.m_Target?.SendMessage(call.m_MethodName, null);
        }
        protected void Add(Delegate d) { if (d != null) m_Calls.Add(d); }
        protected Delegate[] Calls { get { return m_Calls.ToArray(); } }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() { InvokePersistent(); foreach (UnityAction a in Calls) a(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 a0) { foreach (UnityAction<T0> a in Calls) a(a0); }
    }
}
