// Part of the stand-in for the Unity engine: the player loop (one call runs one frame) and Time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_DelayedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float s_FixedTime;

        internal class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.Advance();
            // One snapshot serves the frame: Start runs only over it, so a behaviour added later this frame gets no update before the next.
            var live = s_Behaviours.ToArray();
            foreach (var mb in live)
            {
                if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                object r = Call(mb, "Start");
                if (r is System.Collections.IEnumerator e && !mb.m_Destroyed) mb.StartCoroutine(e);
            }
            // This stub runs at most five FixedUpdate steps per frame and then drops any remaining
            // lag, while Unity runs as many fixed steps as the frame's elapsed time needs, within
            // maximumDeltaTime.
            for (int steps = 0; Time.time - s_FixedTime >= Time.fixedDeltaTime && steps < 5; steps++)
            {
                s_FixedTime += Time.fixedDeltaTime;
                Broadcast(live, "FixedUpdate");
            }
            if (Time.time - s_FixedTime >= Time.fixedDeltaTime) s_FixedTime = Time.time;
            Broadcast(live, "Update");
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.owner.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                if (Time.time < inv.at || !s_Invokes.Contains(inv)) continue;
                if (inv.rate > 0f) inv.at += inv.rate; else s_Invokes.Remove(inv);
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Invoke(inv.owner, m, null);
            }
            ResumeCoroutines(false);
            Broadcast(live, "LateUpdate");
            SceneManagement.SceneManager.Process();
            ResumeCoroutines(true);
            for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
                if (Time.time >= s_DelayedDestroy[i].Value) { s_PendingDestroy.Add(s_DelayedDestroy[i].Key); s_DelayedDestroy.RemoveAt(i); }
            while (s_PendingDestroy.Count > 0)
            {
                var list = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (var o in list) if (o) o.DestroyNow();
            }
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        /// <summary>Destroys every object and clears the loop state, so that a test can boot again.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.ToArray()) if (go && go.transform.parent == null) go.DestroyNow();
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
            s_PendingDestroy.Clear(); s_DelayedDestroy.Clear();
            s_FixedTime = 0f;
            Time.ResetClock();
            SceneManagement.SceneManager.ResetScenes();
            Resources.ClearCache();
            Application.ResetPaths();
            PlayerPrefs.Reload();
            Input.ResetTap();
        }

        internal static void DestroyLater(Object o, float delay) { s_DelayedDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { co.Finish(); continue; }
                if (co.Ready(endOfFrame)) co.Step();
            }
        }

        static void Broadcast(MonoBehaviour[] live, string method)
        {
            foreach (var mb in live)
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, method);
        }

        /// <summary>Sends a message with one argument (OnApplicationPause, OnApplicationFocus...) or none to every live behaviour.</summary>
        public static void SendToAll(string method, params object[] args)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, method, args);
        }

        // Calls a magic method found by reflection (public or not, declared on the type or a base); logs its exception.
        internal static object Call(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), method, args.Length);
            return m == null ? null : Invoke(mb, m, args.Length == 0 ? null : args);
        }

        // args: one per parameter of m (null when it takes none), as FindMethod matched them.
        static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount = -1)
        {
            var key = (type, name, argCount);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethod && (argCount < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == argCount)) { found = m; break; }
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }
    }

    public static class Time
    {
        /// <summary>
        /// This clock starts when Time is first used, so realtimeSinceStartup counts from then,
        /// while Unity counts it from the start of the player.
        /// </summary>
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_LastFrame = -1;
        static float s_TimeScale = 1f;

        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }

        internal static void Advance()
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            float dt = s_LastFrame < 0 ? 0.02f : (float)(now - s_LastFrame);
            s_LastFrame = now;
            unscaledDeltaTime = Math.Min(dt, maximumDeltaTime);
            unscaledTime += unscaledDeltaTime;
            deltaTime = unscaledDeltaTime * s_TimeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void ResetClock()
        {
            s_LastFrame = -1; s_TimeScale = 1f;
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
