/*
 * Runs the game's TinyNet TCP clients for the gateway, game and fight servers from one Unity
 * object, using static entry points. GetClient creates clients on demand and puts them in a
 * pending list. LateUpdate then moves them into the active dictionary, which UpdateLogic, the
 * lookups and the disconnects use. On each logic frame, UpdateLogic first checks the error flags
 * of the clients that matter for the current GameStatus and schedules up to three reconnects
 * before showing a retry dialog, then lets every active client process its packets. The connected,
 * login-success and connect-failure events registered by the instance getter call back into this
 * object, which moves the status between Gateway, Game and Fight and either resumes or quits a
 * fight.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using TinyNet;
using Buffer = TinyNet.Buffer;


public class GameNetManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake when the first manager starts and cleared in OnDestroy; a second GameNetManager
    /// destroys itself instead of replacing this.
    /// </summary>
    private static GameNetManager mInstance;

    // server ip
    public static string gateway_ip;
    public static int gateway_port;

    /// <summary>
    /// The clients that UpdateLogic and DisconnectAll act on, keyed by type; only LateUpdate writes
    /// here, copying from AddClient, so a later client of the same type replaces the earlier one.
    /// </summary>
    private static Dictionary<ClientType, NetClient> _allClients = new Dictionary<ClientType, NetClient>();
    /// <summary>
    /// Clients created by GetClient since the last LateUpdate; both lookups search this list too,
    /// so a second request in the same frame returns the same object instead of creating another.
    /// </summary>
    private static List<NetClient> AddClient = new List<NetClient>();
    /// <summary>
    /// DH64 pairs stored by client type, read and written only through GetDH64Pair and SetDH64Pair.
    /// </summary>
    private static Dictionary<ClientType, DH64Pair> _allDh64Pairs = new Dictionary<ClientType, DH64Pair>();
    private static bool Reconnecting = false;

    private static DH64Pair GatewayPair = null;
    private static DH64Pair GamePair = null;
    private static DH64Pair FightPair = null;
    private static ServerType _ServerType = ServerType.None;
    private static ServerType _LastType = ServerType.None;
    /// <summary>
    /// The last network error seen; NotReachable makes CheckNetStatus fire NetNotReachable on every
    /// logic frame until ResetStatus or another error value replaces it.
    /// </summary>
    private static NetWorkError _netWorkError = NetWorkError.None;

    /// <summary>
    /// The client shown in the disconnect dialog, kept so DialogReConnect knows which type to
    /// retry.
    /// </summary>
    private NetClient _tmpClient = null;
    /// <summary>
    /// Returns the instance's own mClient field, which is a separate object from the Game client
    /// that GetClient creates and UpdateLogic drives.
    /// </summary>
    public static NetClient client
    {
        get
        {
            if (mInstance != null)
                return mInstance.mClient;
            else
                return null;
        }
    }
    /// <summary>
    /// False when no instance exists; otherwise this reports mClient, not the Game client held in
    /// _allClients.
    /// </summary>
    public static bool isConnected
    {
        get
        {   if (mInstance != null && mInstance.mClient.isConnected)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// One counter shared by all client types; TryConnect increments it and stops scheduling at
    /// MaxReconnectTimes, and Connect, DisconnectAll, NetWorkConnected and DialogReConnect reset it
    /// to 0.
    /// </summary>
    static int currReconnectTime = 0;
    static int MaxReconnectTimes = 3;

    /// <summary>
    /// Starts at Gateway and becomes Game when the Game client connects outside a fight, or Fight
    /// when the Fight client connects. ExitFight and QuitCurrFight set it back to Game, and
    /// CheckNetStatus chooses which clients to watch from it.
    /// </summary>
    private static GameStatus _gameStatus = GameStatus.Gateway;
    public static GameStatus GameNetStatus
    {
        get { return _gameStatus; }
        set { _gameStatus = value; }
    }

    /// <summary>
    /// Returns null when no pair has been stored for the type.
    /// </summary>
    public static DH64Pair GetDH64Pair(ClientType ctype)
    {
        DH64Pair pair = null;
        _allDh64Pairs.TryGetValue(ctype, out pair);
        return pair;
    }
    public static void SetDH64Pair(ClientType ctype, DH64Pair pair)
    {
        _allDh64Pairs[ctype] = pair;
    }
    /// <summary>
    /// Reads and writes the flag on mClient only; reading with no instance gives false, and setting
    /// with no instance does nothing.
    /// </summary>
    public static bool isActive
    {
        get
        {
            if (mInstance != null)
                return mInstance.mClient.isActive;
            else
                return false;
        }
        set
        {
            if (mInstance != null)
                mInstance.mClient.isActive = value;
        }
    }
    /// <summary>
    /// Only this path registers the three event handlers, found by method name; an instance created
    /// through Init or placed in a scene never receives those events.
    /// </summary>
    public static GameNetManager instance
    {
        get
        {
            if (mInstance == null)
            {
                var go = new GameObject("Network Manager");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<GameNetManager>();
                Buffer.GerateReqId();
                GameEventManager.registerIn(GameEventManager.NetWorkConnected, mInstance, "NetWorkConnected");
                GameEventManager.registerIn(GameEventManager.LoginSuccess, mInstance, "LoginSuccessed");
                GameEventManager.registerIn(GameEventManager.NetworkConnectFailed, mInstance, "ConnectedFailed");
            }
            return mInstance;
        }
    }

    private NetClient mClient = new NetClient(TCPType.DH64, ClientType.Game);
    private NetClient fClient = new NetClient(TCPType.DH64, ClientType.Fight);

    /// <summary>
    /// Looks in the active dictionary first, then in the pending list, and otherwise creates a
    /// client and queues it, so the result is never null. A new client is not updated until the
    /// next LateUpdate makes it active.
    /// </summary>
    public static TinyNet.NetClient GetClient(ClientType type)
    {
        NetClient client = null;
        if (_allClients.TryGetValue(type, out client) == false)
        {
            for (int i = 0; i < AddClient.Count; i++)
            {
                if (AddClient[i].NetClientType == type)
                {
                    return AddClient[i];
                }
            }
            client = new NetClient(TCPType.DH64, type);
            AddClient.Add(client);
        }
        return client;
    }

    /// <summary>
    /// Uses the same two-step lookup as GetClient but never creates a client; it returns null for a
    /// type that has not been requested yet.
    /// </summary>
    public static NetClient GetClientOrNull(ClientType type)
    {
        NetClient client = null;
        if (_allClients.TryGetValue(type, out client) == false)
        {
            for (int i = 0; i < AddClient.Count; i++)
            {
                if (AddClient[i].NetClientType == type)
                {
                    return AddClient[i];
                }
            }
        }
        return client;
    }

    /// <summary>
    /// Unlike the instance getter, this registers no events; Awake runs during AddComponent and
    /// sets DontDestroyOnLoad.
    /// </summary>
    public static void Init()
    {
        if (mInstance == null)
        {
            var go = new GameObject("Network Manager");
            mInstance = go.AddComponent<GameNetManager>();
            Buffer.GerateReqId();
        }
    }

    // 清理
    public static void Clear()
    {
    }

    public static bool NetworkReachable()
    {
        // Only NotReachable counts as offline; carrier data and local network both return true.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }
    public static void Connect(string ip, int port, ClientType ctype)
    {
        // When offline, this records NotReachable and returns before any client is created or the
        // retry counter is reset.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            _netWorkError = NetWorkError.NotReachable;
            return;
        }

        IPEndPoint ep = NetTools.ResolveEndPoint(ip, port);
        if (ep == null)
        {
            // An unresolvable address is only logged; no error flag is set and the retry counter
            // is left as it is.
            Debug.LogError("Unable to resovle address!");
        }
        else
        {
            currReconnectTime = 0;

            // The client may be new and still pending, so it starts connecting now but is only
            // polled after LateUpdate promotes it.
            NetClient client = GetClient(ctype);
            client.Connect(ep, null);
        }
    }

    /// <summary>
    /// Returns true only when an active Game client is connected or still connecting; any other
    /// case returns false after starting a reconnect with the loading indicator if that client is
    /// idle.
    /// </summary>
    public bool CheckAndAutoConnect()
    {// 检查连接状态，主要用于UI
        NetClient client = null;
        if (_allClients.TryGetValue(ClientType.Game, out client) == true)
        {
            if (client.isConnected == false && client.isConnecting == false)
            {
                UIManager.Instance.ShowNetLoading();
                client.ReConnect();
                return false;
            }
        }
        else
        {
            // With no active Game client, this falls back to the gateway client, which GetClient
            // creates if needed; this branch returns false even when the gateway is connected.
            client = GetClient(ClientType.GateWay);
            if (client != null && client.isConnected == false && client.isConnecting == false)
            {
                UIManager.Instance.ShowNetLoading();
                client.ReConnect();
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Acts only on active clients; a pending client or an unknown type is ignored.
    /// </summary>
    public static void ConnectClient(ClientType ctype)
    {
        NetClient client = null;
        if (_allClients.TryGetValue(ctype, out client) == true)
        {
            client.ReConnect();
        }
    }
    /// <summary>
    /// Resets each active client's resend info before disconnecting it; clients still in AddClient
    /// are left untouched.
    /// </summary>
    public static void DisconnectAll()
    {
        currReconnectTime = 0;
        foreach (var kvp in _allClients)
        {
            kvp.Value.ResetResendInfo();
            kvp.Value.Disconnect();
        }
    }

    public static void Disconnect(ClientType ctype)
    {
        NetClient client = null;
        if (_allClients.TryGetValue(ctype, out client) == true)
        {
            client.Disconnect();
        }
    }

    /// <summary>
    /// 断开连接
    /// </summary>
    public static void Disconnect()
    {
        // Disconnects mClient only, not the clients held in _allClients.
        if (mInstance != null)
        {
            mInstance.mClient.Disconnect();
            _ServerType = ServerType.None;
        }
    }

    /// <summary>
    /// Creates the client if none exists, so the writer is always returned; call EndSend with the
    /// same client type to finish the packet.
    /// </summary>
    public static System.IO.BinaryWriter BeginSend(short type, ClientType ctype = ClientType.Game, PackageType packtype = PackageType.RC4)
    {
        NetClient client = GetClient(ctype);
        return client.BeginSend(type, packtype);
    }

    /// <summary>
    /// 写完数据包
    /// </summary>
    public static void EndSend(ClientType ctype = ClientType.Game, bool cache = true)
    {
        NetClient client = GetClient(ctype);
        // When the client is not connected, EndSend is never called on it, so the packet started
        // by BeginSend is not finished here.
        if (client.isConnected == true)
        {
            // The gateway client always ends with false, whatever cache was passed.
            if (ctype == ClientType.GateWay)
                client.EndSend(false);
            else
                client.EndSend(cache);
        }
    }

    void Awake()
    {
        // Keeps the first manager; any later copy destroys its own GameObject, so mInstance and
        // its registered events stay tied to one object.
        if (mInstance != null)
        {
            GameObject.Destroy(gameObject);
        }
        else
        {
            mInstance = this;
            GameObject.DontDestroyOnLoad(gameObject);
        }
    }

    void OnDestroy()
    {
        // Only the current instance disconnects the clients and clears mInstance, so destroying a
        // duplicate leaves the active connections alone.
        if (mInstance == this)
        {
            DisconnectAll();
            mInstance = null;
        }
    }

    public void ExitFight(bool clearstatus = true)
    {
        ELMEREX.BattleManager.Instance.battleReady = false;

        // GetClient creates a Fight client if there is none, and its resend and status data are
        // then reset.
        NetClient client = GetClient(ClientType.Fight);
        if (client != null)
        {
            client.ResetResendInfo();
            client.ResetAndClearStatus();
        }

        // Passing false leaves the status unchanged, for example still Fight.
        if(clearstatus)
        {
            _gameStatus = GameStatus.Game;
        }
    }
    // 逻辑更新，在逻辑帧当中
    public void UpdateLogic(float deltaTime)
    {
        // Error checks run before packet processing, so reconnects are scheduled before this
        // frame's packets are handled.
        CheckNetStatus();

        if (_allClients != null)
        {
            // _allClients is private and written only in LateUpdate, so anything called from this
            // loop cannot change the dictionary while it is being enumerated.
            foreach (var kvp in _allClients)
            {
                kvp.Value.ProcessPackets();
                kvp.Value.UpdateLogic(deltaTime);
            }
        }
    }

    void LateUpdate()
    {
        for (int i = 0; i < AddClient.Count; i++)
        {
            // Uses the indexer, so a pending client replaces any active client of the same type.
            _allClients[AddClient[i].NetClientType] = AddClient[i];
        }
        AddClient.Clear();
    }

    /// <summary>
    /// 在connected后才会发送, 在这个event才算真正的连上
    /// </summary>
    /// <param name="ctype"></param>
    public void NetWorkConnected(ClientType ctype)
    {
        currReconnectTime = 0;
        if (ctype == TinyNet.ClientType.Game)
        {
            NetClient gatewayClient = _allClients[ClientType.GateWay];
            gatewayClient.Disconnect();

            // During a fight the status stays Fight and the loading indicator is left open.
            if (_gameStatus != GameStatus.Fight)
            {
                _gameStatus = GameStatus.Game;
                UIManager.Instance.CloseNetLoading();
            }

            
            NetClient client = _allClients[ClientType.Game];
            client.BeforeResend();
        }
        if (ctype == TinyNet.ClientType.Fight)
        {
            _gameStatus = GameStatus.Fight;
        }
        if (ctype == ClientType.GateWay)
        {
            UIManager.Instance.CloseNetLoading();
        }
    }

    /// <summary>
    /// Clears the stored error, which stops the NetNotReachable event that CheckNetStatus fires on
    /// each frame.
    /// </summary>
    public static void ResetStatus()
    {
        _netWorkError = NetWorkError.None;
    }
    /// <summary>
    /// Handles Fight failures only; Game and gateway failures are picked up when CheckNetStatus
    /// polls the same flags.
    /// </summary>
    public void ConnectedFailed(ClientType ctype)
    {
        if (ctype == TinyNet.ClientType.Fight)
        {
            NetClient client = GetClientOrNull(ClientType.Fight);
            if (client == null)
            {
                return;
            }
            bool tryConnect = false;
            // Both flags are checked, so when both are set the error ends as TcpNotConnected.
            if (client.isTcpClose)
            {
                _netWorkError = NetWorkError.TcpClosed;
                tryConnect = true;
            }
            if (client.isTcpConnectFailed)
            {
                _netWorkError = NetWorkError.TcpNotConnected;
                tryConnect = true;
            }

            if (tryConnect)
            {
                if (ELMEREX.BattleManager.Instance.CurrentBattle != null && ELMEREX.BattleManager.battleType == BattleType.Guide)
                {
                    ELMEREX.BattleManager.Instance.battleReady = false;
                }

                // The flags are cleared before retrying so that CheckNetStatus does not count the
                // same failure again in the next frame.
                client.isTcpClose = false;
                client.isTcpConnectFailed = false;
                TryConnect(ClientType.Fight);
            }
        }
    }

    public void LoginSuccessed(TinyNet.ClientType ctype, int in_fight)
    {
        NetClient client = GetClient(ctype);
        // Heartbeat is turned on for every client type that logs in, before the Game-specific
        // handling below.
        client.EnableHeartbeat(true);

        if (ctype == TinyNet.ClientType.Game)
        {
            if (_gameStatus == GameStatus.Fight || ELMEREX.BattleManager.Instance.CurrentBattle != null)
            {
                // Locally in a fight: values 1, 3 and 4 reconnect the fight client; any other
                // value closes the loading indicator, and outside guide battles it shows a dialog
                // that quits the fight.
                if (in_fight != 1 && in_fight != 3 && in_fight != 4)
                {
                    UIManager.Instance.CloseNetLoading();
                    ELMEREX.TipsPresent presenter = PresenterMgr.Instance.GetPresenter<ELMEREX.TipsPresent>("tips");
                    if (ELMEREX.BattleManager.battleType != BattleType.Guide)
                    {
                        ELMEREX.TipsParam param = new ELMEREX.TipsParam();
                        param.Key = "net_tips_5";
                        param.Type = ELMEREX.TipsType.DialogWithConfirm;
                        param.OnClickAction = QuitCurrFight;
                        presenter.ShowTip(param);
                    }
                }
                else
                {
                    NetClient fightclient = GetClient(ClientType.Fight);

                    // If in fight, login successful, then ReConnect to FightServer
                    fightclient.ReConnect();
                }
            }
            else
            {
                // Not in a fight: every value except 0 and 2 shows the choice dialog, but only 1,
                // 3 and 4 set its text keys.
                if (in_fight != 2 && in_fight !=0 && ELMEREX.BattleManager.Instance.CurrentBattle == null)
                {
                    ELMEREX.TipsPresent presenter = PresenterMgr.Instance.GetPresenter<ELMEREX.TipsPresent>("tips");
                    ELMEREX.TipsParam param = new ELMEREX.TipsParam();
                    if (in_fight == 1)
                    {
                        param.Key = "login_tips_1";
                        param.LeftBtnKey = "dialog_tip1";
                        param.RightBtnKey = "dialog_tip2";
                    }
                    if (in_fight == 3)
                    {
                        param.Key = "login_tips_2";
                        param.RightBtnKey = "dialog_tip3";
                    }
                    if (in_fight == 4)
                    {
                        param.Key = "dialog_tip6";
                        param.LeftBtnKey = "common_33";
                        param.RightBtnKey = "dialog_tip2";
                    }
                    param.Type = ELMEREX.TipsType.DialogWithConfirmCancel;
                    // The button the player picks is passed to EnterFightOrNot.
                    param.OnClickAction = EnterFightOrNot;
                    presenter.ShowTip(param);
                }
            }
        }
    }
    /// <summary>
    /// InFightStatus is set to 2 on both branches. A param of 0 sets the default battle type and
    /// reconnects to the fight server; any other value exits the fight and moves an open room view
    /// back to the main view.
    /// </summary>
    public void EnterFightOrNot(int param)
    {
        ELMEREX.LoginPresent presenter = PresenterMgr.Instance.GetPresenter<ELMEREX.LoginPresent>("login");
        ELMEREX.LoginModel loginModel = presenter.GetModel();
        loginModel.InFightStatus = 2;

        ELMEREX.FightPresent fpresenter = PresenterMgr.Instance.GetPresenter<ELMEREX.FightPresent>("fight");
        ELMEREX.FightModel fightModel = fpresenter.GetModel();
        if (param == 0)
        {
            ELMEREX.BattleManager.battleType = BattleType.Default;
            fightModel.ConnectServer();
        }
        else
        {
            fightModel.C2S_ExitFight();
            ELMEREX.RoomPresent rpresenter = PresenterMgr.Instance.GetPresenter<ELMEREX.RoomPresent>("room");
            if (rpresenter.HasOpenView())
            {
                rpresenter.CloseAllView();
                ELMEREX.MainPresent mainPresenter = PresenterMgr.Instance.GetPresenter<ELMEREX.MainPresent>("main");
                mainPresenter.OpenView("main");
            }
        }
    }

    /// <summary>
    /// 退出战斗
    /// </summary>
    /// <param name="param"></param>
    public void QuitCurrFight(int param)
    {
        ELMEREX.BattleManager.Instance.QuitCurrFight();
        _gameStatus = GameStatus.Game;
    }

    public void TryConnect(ClientType ctype)
    {
        // Example: counter values 0, 1 and 2 each schedule one attempt and end at 3; the fourth
        // call shows the dialog and fires NetWorkDisConnected.
        if (currReconnectTime < MaxReconnectTimes)
        {
            UIManager.Instance.ShowNetLoading();
            currReconnectTime++;
            NetClient client = GetClient(ctype);
            // Hands Reconnect(object) and the client to the "Reconnect" timer, so the attempt does
            // not run during this frame.
            TimeManager.Instance.GetTimer("Reconnect").RegistCallBack(3.0f, 1, Reconnect, client, true);
        }else{
            NetClient client = GetClient(ctype);

            ShowNetDisconnectedInfo(client);

            GameEventManager.fireIn(GameEventManager.NetWorkDisConnected, null);
        }
    }

    public void ShowNetDisconnectedInfo(NetClient client)
    {
        UIManager.Instance.CloseNetLoading();
        // Remembered so that the dialog's confirm button can retry this client type.
        _tmpClient = client;
        ELMEREX.TipsPresent presenter = PresenterMgr.Instance.GetPresenter<ELMEREX.TipsPresent>("tips");
        ELMEREX.TipsParam param = new ELMEREX.TipsParam();
        param.Key = "net_tips_7";
        param.Type = ELMEREX.TipsType.DialogWithConfirm;
        param.OnClickAction = DialogReConnect;
        presenter.ShowTip(param);
    }
    public void DialogReConnect(int param)
    {
        // Resetting the counter gives the player three more scheduled attempts; it needs
        // _tmpClient to have been set by ShowNetDisconnectedInfo.
        currReconnectTime = 0;
        TryConnect(_tmpClient.NetClientType);
        _tmpClient = null;
    }

    /// <summary>
    /// Always disconnects before reconnecting, whatever state the client is in.
    /// </summary>
    public void Reconnect(object client)
    {
        ((NetClient)client).Disconnect();
        ((NetClient)client).ReConnect();
    }

    public void Reconnect(ClientType ctype)
    {
        // GetClient creates the client if it is missing, so a reconnect can be requested for a
        // type that was never connected.
        NetClient client = GetClient(ctype);
        if (client != null)
        {
            client.ReConnect();
        }
    }

    /// <summary>
    /// Polls the error flags each logic frame. In Gateway status it watches the gateway client;
    /// otherwise it watches the Game client, and it checks the Fight client only while the Game
    /// link has no error.
    /// </summary>
    private void CheckNetStatus()
    {
        if(_netWorkError == NetWorkError.NotReachable)
        {
            GameEventManager.fireIn(GameEventManager.NetNotReachable, null);
        }

        bool tryConnect = false;
        if (_gameStatus == GameStatus.Gateway)
        {
            NetClient client = GetClientOrNull(ClientType.GateWay);
            if (client != null)
            {
                // In Gateway status only a connect failure leads to a retry; a closed gateway
                // connection is not checked here.
                if (client.isTcpConnectFailed)
                {
                    _netWorkError = NetWorkError.TcpNotConnected;
                    // Cleared straight away so the same failure starts only one TryConnect.
                    client.isTcpConnectFailed = false;
                    tryConnect = true;
                }

                if (tryConnect)
                {
                    TryConnect(ClientType.GateWay);
                }
            }
        }
        else
        {
            NetClient client = GetClientOrNull(ClientType.Game);
            if (client != null)
            {
                if (client.isTcpClose)
                {
                    _netWorkError = NetWorkError.TcpClosed;
                    tryConnect = true;
                }
                if (client.isTcpConnectFailed)
                {
                    _netWorkError = NetWorkError.TcpNotConnected;
                    tryConnect = true;
                }

                if (tryConnect)
                {
                    // A guide battle is marked not ready while its connection is being restored.
                    if (ELMEREX.BattleManager.Instance.CurrentBattle != null && ELMEREX.BattleManager.battleType == BattleType.Guide)
                    {
                        ELMEREX.BattleManager.Instance.battleReady = false;
                    }

                    client.isTcpConnectFailed = false;
                    client.isTcpClose = false;

                    // When the Game link breaks during a fight, the fight client is reset too, and
                    // only Game is retried.
                    if(_gameStatus == GameStatus.Fight)
                    {
                        NetClient fightclient = GetClientOrNull(ClientType.Fight);
                        if (fightclient!=null)
                            fightclient.ResetAndClearStatus();
                    }

                    // Example: in Fight with a closed Game link, the error becomes TcpClosed, both
                    // flags are cleared, the fight client is reset and the counter goes from 0 to
                    // 1.
                    TryConnect(ClientType.Game);
                }
                else
                {
                    if (_gameStatus == GameStatus.Fight)
                    {
                        NetClient fightclient = GetClientOrNull(ClientType.Fight);
                        if (fightclient == null)
                        {
                            return;
                        }

                        if (fightclient.isTcpClose)
                        {
                            _netWorkError = NetWorkError.TcpClosed;
                            tryConnect = true;
                        }
                        if (fightclient.isTcpConnectFailed)
                        {
                            _netWorkError = NetWorkError.TcpNotConnected;
                            tryConnect = true;
                        }

                        if (tryConnect)
                        {
                            if (ELMEREX.BattleManager.Instance.CurrentBattle != null && ELMEREX.BattleManager.battleType == BattleType.Guide)
                            {
                                ELMEREX.BattleManager.Instance.battleReady = false;
                            }
                            fightclient.isTcpClose = false;
                            fightclient.isTcpConnectFailed = false;
                            // The same handling as ConnectedFailed; whichever runs first clears
                            // the flags, so the other does not retry again.
                            TryConnect(ClientType.Fight);
                        }
                    }
                }
            }
        }
    }
}
