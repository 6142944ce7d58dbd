// The start: does the host's part of Unity's boot scene (the objects the code finds by name, with
// their components), or with --scene NAME plays that scene in its place as the editor plays the scene
// that is open, and then runs the player loop frame by frame, until Ctrl-C, the end of input
// or the optional --seconds N. Lines typed on its input tap, type and show the screen (TouchScreen).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using ELMEREX;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        double seconds = double.PositiveInfinity;
        int at = Array.IndexOf(args, "--seconds");
        if (at >= 0 && at + 1 < args.Length)
        {
            seconds = double.Parse(args[at + 1], System.Globalization.CultureInfo.InvariantCulture);
        }
        // The version server the code names is reached on this machine, where the stand-in server listens.
        if (Environment.GetEnvironmentVariable("UNITY_URL_MAP") == null)
        {
            Environment.SetEnvironmentVariable("UNITY_URL_MAP", "https://dev.game.example:5555=http://127.0.0.1:5555");
        }
        // The unwritten scenes and blank models have their stand-ins in stubs/StandIns.
        if (Environment.GetEnvironmentVariable("UNITY_STAND_IN_ASSETS") == null)
        {
            Environment.SetEnvironmentVariable("UNITY_STAND_IN_ASSETS", System.IO.Path.GetFullPath("stubs/StandIns"));
        }

        bool stop = false, inputEnded = false;
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop = true; };
        // Typed lines stand in for the touch screen and the display (TouchScreen); they run between frames.
        ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
        new Thread(() => { string line; while ((line = Console.In.ReadLine()) != null) typed.Enqueue(line); inputEnded = true; }) { IsBackground = true }.Start();

        int scene = Array.IndexOf(args, "--scene");
        if (scene >= 0 && scene + 1 < args.Length) SceneManager.LoadScene(args[scene + 1]);
        else CreateBootScene();
        Stopwatch clock = Stopwatch.StartNew();
        // Without --seconds, the end of the input stops it too, once its lines have run.
        while (!stop && clock.Elapsed.TotalSeconds < seconds && !(inputEnded && typed.IsEmpty && double.IsPositiveInfinity(seconds)))
        {
            EngineLoop.Frame();
            string line;
            while (typed.TryDequeue(out line))
            {
                string shown = TouchScreen.Run(line);
                if (shown != null) Console.Out.Write(shown.EndsWith("\n") ? shown : shown + "\n");
            }
            Thread.Sleep(1000 / GameConst.TargetFrameRate);
        }
        return 0;
    }

    /// <summary>
    /// The objects of the boot scene, in the order their Awake needs one another.
    /// </summary>
    public static void CreateBootScene()
    {
        new GameObject("ResourceManager").AddComponent<ResourceManager>();

        GameObject uiRoot = new GameObject("UIRoot");
        uiRoot.layer = 5;
        uiRoot.AddComponent<Canvas>();
        uiRoot.AddComponent<CanvasScaler>();
        GameObject uiCamera = new GameObject("UICamera");
        uiCamera.transform.SetParent(uiRoot.transform);
        uiCamera.AddComponent<Camera>();
        uiRoot.AddComponent<UIManager>();
        GameObject uiTop = new GameObject("UITop");
        uiTop.layer = 24;
        uiTop.AddComponent<Canvas>();
        UnityEngine.Object.DontDestroyOnLoad(uiTop);
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // NetLoading's Awake reads its inspector fields, so they are set before it wakes.
        GameObject netLoading = new GameObject("NetLoading");
        netLoading.SetActive(false);
        netLoading.transform.SetParent(uiTop.transform);
        NetLoading loading = netLoading.AddComponent<NetLoading>();
        loading.Anim = new GameObject("Anim");
        loading.Anim.transform.SetParent(netLoading.transform);
        new GameObject("Loading").transform.SetParent(loading.Anim.transform);
        loading.Collider = new GameObject("Collider");
        loading.Collider.transform.SetParent(netLoading.transform);
        netLoading.SetActive(true);

        new GameObject("SDKManager").AddComponent<SDKManager>();

        GameObject manager = new GameObject("Manager");
        manager.AddComponent<GameManager>();
        manager.AddComponent<SoundMgr>();
    }
}
