// Boots the game as the Launcher does, against the stand-in server in this process; shared by the test files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using GameServer;
using TinyNet;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ELMEREX.Tests
{
    /// <summary>
    /// One boot: a fresh stand-in server on free ports, a fresh persistent data folder, the game's
    /// static state cleared, and the boot scene of Program.CreateBootScene (or, as the Launcher's
    /// --scene, the scene of that name in its place). Dispose stops it all.
    /// </summary>
    public sealed class GameBoot : IDisposable
    {
        public readonly Server Server;
        public readonly string PersistentPath;
        /// <summary>The server's record of the logged-in user.</summary>
        public User User;

        public static string RepoDir
        {
            get
            {
                for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "ELMEREX", "Assets")))
                        return dir.FullName;
                throw new DirectoryNotFoundException("ELMEREX/Assets");
            }
        }

        private readonly bool mOwnsPersistentPath;

        /// <param name="dataPath">Application.dataPath; default the repo's ELMEREX/Assets.</param>
        /// <param name="persistentPath">Application.persistentDataPath, kept after Dispose; default a new temp folder, deleted after.</param>
        public GameBoot(ServerOptions options = null, string dataPath = null, string persistentPath = null, string scene = null)
        {
            options = options ?? new ServerOptions();
            options.HttpPort = options.GatewayPort = options.GamePort = options.FightPort = 0;
            options.Log = false;
            Server = Server.Start(options);
            mOwnsPersistentPath = persistentPath == null;
            PersistentPath = persistentPath ?? Path.Combine(Path.GetTempPath(), "elmerex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PersistentPath);
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath ?? Path.Combine(RepoDir, "ELMEREX", "Assets"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", PersistentPath);
            Environment.SetEnvironmentVariable("UNITY_URL_MAP", "https://dev.game.example:5555=http://127.0.0.1:" + Server.HttpPort);
            Environment.SetEnvironmentVariable("UNITY_STAND_IN_ASSETS", Path.Combine(RepoDir, "stubs", "StandIns"));
            EngineLoop.Reset();
            ResetGameStatics();
            if (scene != null)
                UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            else
                Program.CreateBootScene();
        }

        /// <summary>
        /// The game keeps singletons, caches, event handlers, registries and paths in statics that
        /// outlive a boot: singletons, caches of the game's own types and handlers are dropped (they
        /// are made again on first use), registries emptied, the old links closed,
        /// and PathUtil's paths set again under the new persistent folder.
        /// </summary>
        private static void ResetGameStatics()
        {
            const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type type in typeof(GameManager).Assembly.GetTypes())
            {
                if (type.IsGenericTypeDefinition)
                    continue;
                foreach (FieldInfo field in type.GetFields(all))
                    if (!field.IsLiteral && !field.IsInitOnly && !field.FieldType.IsValueType
                        && (field.FieldType.Assembly == type.Assembly || typeof(Delegate).IsAssignableFrom(field.FieldType)))
                        field.SetValue(null, null);
            }
            foreach (NetClient client in ((IDictionary)Static(typeof(GameNetManager), "_allClients")).Values)
                client.Disconnect(false);
            foreach (string name in new[] { "_allClients", "AddClient", "_allDh64Pairs" })
                Clear(Static(typeof(GameNetManager), name));
            typeof(GameNetManager).GetField("Reconnecting", all).SetValue(null, false);
            typeof(GameNetManager).GetField("currReconnectTime", all).SetValue(null, 0);
            GameNetManager.GameNetStatus = GameStatus.Gateway;
            Clear(Static(typeof(MessageCenter), "_listeners"));
            Clear(Static(typeof(GameEventManager), "_listeners"));
            NetMessageManager.allMessages.Clear();
            // The stand-in libraries keep running tweens and pending SDK answers in statics too.
            Clear(Static(typeof(DG.Tweening.DOTween), "live"));
            Clear(Static(typeof(SDKCallBack), "pending"));
            PathUtil.GameSettingPath = Application.persistentDataPath + "/gamesetting";
            PathUtil.ChatDataPath = Application.persistentDataPath + "/chatdata";
            PathUtil.GameRuleSettingPath = Application.persistentDataPath + "/rulesetting";
            BattleManager.battleType = BattleType.None;
        }

        private static object Static(Type type, string name)
        {
            return type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
        }

        private static void Clear(object collection)
        {
            collection.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(collection, null);
        }

        public static T P<T>(string name) where T : Presenter
        {
            return PresenterMgr.Instance.GetPresenter<T>(name);
        }

        /// <summary>The model of a presenter.</summary>
        public static T M<T>(string presenter) where T : class, IModel
        {
            return PresenterMgr.Instance.GetPresenter(presenter).GetModel<T>();
        }

        /// <summary>True once the view has been made for opening (its prefab may still be on its way).</summary>
        public static bool ViewMade(string presenter, string view)
        {
            Presenter owner = PresenterMgr.Instance == null ? null : PresenterMgr.Instance.GetPresenter(presenter);
            return owner != null && owner.GetView(view) != null;
        }

        /// <summary>Runs frames until the condition holds; fails after the timeout.</summary>
        public void RunUntil(Func<bool> condition, string what, double seconds = 15)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException("timed out waiting for " + what);
                EngineLoop.Frame();
                Thread.Sleep(2);
            }
        }

        public void RunFor(double seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                EngineLoop.Frame();
                Thread.Sleep(2);
            }
        }

        public static bool GameLinkUp
        {
            get
            {
                NetClient client = GameNetManager.GetClientOrNull(ClientType.Game);
                return client != null && client.isConnected;
            }
        }

        /// <summary>Changes the server's record of a user, under the server's lock.</summary>
        public User ServerUser(string platformUid, Action<User> change = null)
        {
            lock (Server.Sync)
            {
                bool created;
                User user = Server.FindOrCreateUser(platformUid, out created);
                if (change != null)
                    change(user);
                return user;
            }
        }

        /// <summary>
        /// Logs in as a player would: the sign-in stand-in answers with this user when the login
        /// screen opens, and a tap on the login button sends the login; then waits for the user's
        /// data. By default the user has done the tutorial, so login goes on to the lobby.
        /// </summary>
        public GameBoot LogIn(string platformUid = "tester", Action<User> setup = null, bool tutorialDone = true)
        {
            return Guarded(() =>
            {
                Environment.SetEnvironmentVariable("SDK_USER_ID", platformUid);
                User = ServerUser(platformUid, u =>
                {
                    if (tutorialDone && !u.Guides.Contains(10001))
                        u.Guides.Add(10001);
                    if (setup != null)
                        setup(u);
                });
                RunUntil(() => GameLinkUp && P<LoginPresent>("login").SDKUserid == platformUid, "the game link and the sign-in");
                Click("Bt_denglu01");
                RunUntil(() => P<UserPresent>("user").GetUserId() == User.Id && P<LoginPresent>("login").GetModel().LoginFlag, "the login answer");
                RunFor(0.2);
            });
        }

        /// <summary>Waits until the lobby (main, with popmenu on top) is on the screen.</summary>
        public GameBoot InLobby()
        {
            return Guarded(() => RunUntil(() => PresenterMgr.Instance.IsViewOpened("main") && PresenterMgr.Instance.IsViewOpened("popmenu"), "the lobby"));
        }

        private GameBoot Guarded(Action steps)
        {
            try
            {
                steps();
                return this;
            }
            catch
            {
                // Called inside a using's expression, so nothing else would stop the server.
                Dispose();
                throw;
            }
        }

        /// <summary>A tap, as the Launcher's typed "click NAME", once the object is on the screen (or its collider in the scene).</summary>
        public void Click(string name)
        {
            RunUntil(() => TouchScreen.Find(name) != null || TouchScreen.FindInScene(name)?.GetComponentInChildren<Collider>() != null, name + " on the screen");
            TouchScreen.Click(name);
        }

        /// <summary>Typing, as the Launcher's typed "type NAME TEXT", once the field is on the screen.</summary>
        public void TypeText(string name, string text)
        {
            RunUntil(() => TouchScreen.Find(name) != null, name + " on the screen");
            TouchScreen.Type(name, text);
        }

        /// <summary>The text that an object shows (its Text or TextMeshPro), once it is on the screen.</summary>
        public string TextOn(string name)
        {
            RunUntil(() => TouchScreen.Find(name) != null, name + " on the screen");
            GameObject shown = TouchScreen.Find(name);
            UnityEngine.UI.Text text = shown.GetComponent<UnityEngine.UI.Text>();
            return text != null ? text.text : shown.GetComponent<TMPro.TMP_Text>().text;
        }

        /// <summary>Collects what is sent to the views under a message name.</summary>
        public static List<KeyValuesUpdate> Listen(string message)
        {
            List<KeyValuesUpdate> got = new List<KeyValuesUpdate>();
            MessageCenter.AddMsgListener(message, kv => got.Add(kv));
            return got;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SDK_USER_ID", null);
            Server.Stop();
            EngineLoop.Reset();
            if (mOwnsPersistentPath)
                try { Directory.Delete(PersistentPath, true); } catch (IOException) { }
        }
    }
}
