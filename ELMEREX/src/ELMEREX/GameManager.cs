using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace ELMEREX
{
    /// <summary>
    /// The component on the "Manager" object. It sets up the UI framework, the config data and the
    /// presenters, runs the game state machine (version check, resource update, entering the game,
    /// going back to login) and ticks each frame what has no MonoBehaviour of its own: the network,
    /// the battle, the timers, the presenters and the state machine.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        private const string FsmName = "Game";

        private static GameManager _instance;

        public static GameManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Receives the bytes read by DoStartCourtine.
        /// </summary>
        public Action<byte[]> LoadFile;

        private Fsm<GameManager> _fsm;
        // EnterCheckVersion came before Start had created the state machine
        private bool _checkVersionPending;

        void Awake()
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            Application.targetFrameRate = GameConst.TargetFrameRate;
            new PresenterMgr();
            BaseView.delOpen = OnViewOpen;
            BaseView.delClose = OnViewClose;
        }

        /// <summary>
        /// Runs after every Awake of the scene, so ResourceManager and UIManager are there when the
        /// config data is loaded.
        /// </summary>
        void Start()
        {
            Data.StartUp();
            FrameworkFactory.GloblInit();
            _fsm = FsmManager.Instance.CreateFsm<GameManager>(FsmName, this,
                new UnCompressResourceState(),
                new CheckVersionState(),
                new UpdateResourceState(),
                new LoadResourceState(),
                new EnterGameState(),
                new RelauchState());
            if (_checkVersionPending)
            {
                _checkVersionPending = false;
                EnterCheckVersion();
            }
        }

        void Update()
        {
            float delta = Time.deltaTime;
            GameNetManager.instance.UpdateLogic(delta);
            PresenterMgr.Instance.UpdateLogic(delta);
            BattleManager.Instance.Update(delta);
            TimeManager.Instance.Update(delta, Time.realtimeSinceStartup);
            if (_fsm != null)
            {
                _fsm.Update(delta);
            }
        }

        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                TimeManager.Instance.OnApplicationPause();
                PauseMgr.Instance.PauseGame();
            }
            else
            {
                TimeManager.Instance.OnApplicationResume();
                PauseMgr.Instance.ResumeGame();
            }
        }

        private void OnViewOpen(BaseView view)
        {
        }

        private void OnViewClose(BaseView view)
        {
        }

        /// <summary>
        /// Starts the game state machine at the version check (called once the platform kit has
        /// sent its config).
        /// </summary>
        public void EnterCheckVersion()
        {
            if (_fsm == null)
            {
                _checkVersionPending = true;
                return;
            }
            if (_fsm.IsRunning)
            {
                _fsm.ChangeState(GameState.CheckVersion);
            }
            else
            {
                _fsm.Start(GameState.CheckVersion);
            }
        }

        /// <summary>
        /// Connects to the gateway that the version reply named.
        /// </summary>
        public void ConnectNetwork()
        {
            GameNetManager.Connect(GameNetManager.gateway_ip, GameNetManager.gateway_port, TinyNet.ClientType.GateWay);
        }

        /// <summary>
        /// Loads the main scene behind the loading screen and opens the login view.
        /// </summary>
        public void EnterGame()
        {
            ResourceLoading.Load();
            PresenterMgr.Instance.OpenView("login");
        }

        /// <summary>
        /// Tears the session down and reopens the login view (the Relauch state).
        /// </summary>
        public void BackToLogin()
        {
            _fsm.ChangeState(GameState.Relauch);
        }

        /// <summary>
        /// Reads the file at path, a file path or a URL, in a coroutine and hands its bytes to
        /// LoadFile.
        /// </summary>
        public void DoStartCourtine(string path)
        {
            StartCoroutine(ReadFile(path));
        }

        private IEnumerator ReadFile(string path)
        {
            byte[] bytes = null;
            if (path.Contains("://"))
            {
                WWW www = new WWW(path);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    bytes = www.bytes;
                }
                else
                {
                    Debug.LogError(path + ": " + www.error);
                }
                www.Dispose();
            }
            else if (File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
            }
            else
            {
                Debug.LogError("File not found: " + path);
            }
            if (bytes != null && LoadFile != null)
            {
                LoadFile(bytes);
            }
        }
    }
}
