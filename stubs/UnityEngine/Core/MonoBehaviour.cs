// Part of the stand-in for the Unity engine: MonoBehaviour (lifecycle, coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_OnEnabled;

        // Called while the object is active in the hierarchy: Awake once, then OnEnable if enabled.
        internal void Activate()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                EngineLoop.s_Behaviours.Add(this);
                EngineLoop.Call(this, "Awake");
                if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy) return;
            }
            if (enabled && !m_OnEnabled)
            {
                m_OnEnabled = true;
                EngineLoop.Call(this, "OnEnable");
            }
        }

        internal void Disable()
        {
            if (!m_OnEnabled) return;
            m_OnEnabled = false;
            EngineLoop.Call(this, "OnDisable");
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop.s_Coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(IEnumerator routine) { Stop(c => c.m_Root == routine); }
        public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
        public void StopAllCoroutines() { Stop(c => true); }
        void Stop(Predicate<Coroutine> match)
        {
            foreach (var c in EngineLoop.s_Coroutines.ToArray())
                if (c.m_Owner == this && match(c)) c.Finish();
        }

        // ---- Invoke ----
        public void Invoke(string methodName, float time) { EngineLoop.s_Invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.time + time, rate = -1f }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.s_Invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate }); }
        public void CancelInvoke() { EngineLoop.s_Invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { EngineLoop.s_Invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
    }

    public class YieldInstruction { }

    // A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_ResumeAt;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner; m_Root = routine;
            m_Stack.Push(routine);
        }

        internal void Finish() { m_Done = true; m_Stack.Clear(); EngineLoop.s_Coroutines.Remove(this); }

        // Whether the instruction it waits on lets it go on (endOfFrame: the end-of-frame pass).
        internal bool Ready(bool endOfFrame)
        {
            object w = m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= m_ResumeAt;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine c) return c.m_Done;
            return Time.frameCount > m_WaitFrame;
        }

        // Runs the coroutine until its next wait.
        internal void Step()
        {
            while (!m_Done)
            {
                if (m_Owner.m_Destroyed || m_Stack.Count == 0) { Finish(); return; }
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (m_Done) return;
                if (!moved) { m_Stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { m_Stack.Push(nested); continue; }
                m_Wait = cur;
                m_WaitFrame = Time.frameCount;
                if (cur is WaitForSeconds ws) m_ResumeAt = Time.time + ws.m_Seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;
        public bool isDone { get { return m_IsDone; } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// This stub uses a plain event, so a handler added after Complete has run is never called;
        /// in Unity, a handler added after the operation has completed is called at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            progress = 1f;
            try { completed?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
