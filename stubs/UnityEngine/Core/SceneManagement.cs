// Part of the stand-in for the Unity engine: UnityEngine.SceneManagement. Scenes are not written: a scene that has a
// stand-in (Scenes/name.prefab in the folder UNITY_STAND_IN_ASSETS, each child of its root one of the scene's root
// objects, holding just what the code looks up) gets those objects as it loads; any other scene has no contents.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal int m_Handle;
        public string name { get; internal set; }
        public bool isLoaded { get { return m_Handle != 0; } }
        public GameObject[] GetRootGameObjects()
        {
            int handle = m_Handle;
            return EngineLoop.s_Objects.FindAll(go => go && go.transform.parent == null && go.m_Scene == handle).ToArray();
        }
        public override bool Equals(object o) { return o is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        class Request { public string name; public int index; public LoadSceneMode mode; public AsyncOperation op; }
        static readonly List<Request> s_Requests = new List<Request>();
        static Scene s_Active;
        static int s_NextHandle;
        internal static int s_ActiveHandle { get { return s_Active.m_Handle; } }

        static SceneManager() { ResetScenes(); }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return s_Active; }
        // Only the active scene is loaded: every load replaces it.
        public static int sceneCount { get { return 1; } }
        public static Scene GetSceneAt(int index) { return s_Active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, -1, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(sceneName, -1, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Queue(null, sceneBuildIndex, LoadSceneMode.Single); }

        static AsyncOperation Queue(string name, int index, LoadSceneMode mode)
        {
            var r = new Request { name = name ?? "Scene" + index, index = index, mode = mode, op = new AsyncOperation() };
            s_Requests.Add(r);
            return r.op;
        }

        // Called once a frame by the player loop: loads, in order, the scenes whose activation is allowed.
        internal static void Process()
        {
            while (s_Requests.Count > 0)
            {
                Request r = s_Requests[0];
                r.op.progress = 0.9f;
                if (!r.op.allowSceneActivation) return;
                s_Requests.RemoveAt(0);
                var scene = new Scene { m_Handle = ++s_NextHandle, name = r.name };
                if (r.mode == LoadSceneMode.Single)
                {
                    foreach (var go in EngineLoop.s_Objects.ToArray())
                        if (go && go.transform.parent == null && go.m_Scene != -1) go.DestroyNow();
                    s_Active = scene;
                }
                PutInStandIn(r.name);
                r.op.Complete();
                sceneLoaded?.Invoke(scene, r.mode);
            }
        }

        static void PutInStandIn(string name)
        {
            string folder = Environment.GetEnvironmentVariable("UNITY_STAND_IN_ASSETS");
            string file = folder == null ? null : Path.Combine(folder, "Scenes", name + ".prefab");
            if (file == null || !File.Exists(file)) return;
            GameObject objects = Object.Instantiate(Prefab.Load(file, name));
            foreach (Transform root in objects.transform) root.SetParent(null);
            Object.DestroyImmediate(objects);
        }

        internal static void ResetScenes()
        {
            s_Requests.Clear();
            s_NextHandle = 1;
            s_Active = new Scene { m_Handle = 1, name = "Main" };
        }
    }
}
