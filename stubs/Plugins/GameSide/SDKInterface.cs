// Stand-in for the platform sign-in SDK (SDKInterface, SDKCallBack and their parameter types): answers from settings, on a later frame. Compiled with the game (it names the game's SDKPayparams, TNNotice...).
using System;
using System.Collections.Generic;
using UnityEngine;

public class SDKLoginResult
{
    public string userId { get; set; }
    public string token { get; set; }
}

public class SDKConfigParams
{
    public string pt_id { get; set; }
    public string refer { get; set; }
}

public class SDKLoginParams
{
    public string accountName { get; set; }
    public string password { get; set; }
    public string serverId { get; set; }
    public string serverName { get; set; }
    public string game_version { get; set; }
}

// Receives the SDK's answers and hands them to the game in the player loop, as the native bridge does.
public class SDKCallBack : MonoBehaviour
{
    static SDKCallBack instance;
    static readonly Queue<Action> pending = new Queue<Action>();

    // Sets up the bridge; the SDK then reports that it has started.
    public static void InitCallback()
    {
        Post(() => { if (SDKInterface.Instance.OnInitSuc != null) SDKInterface.Instance.OnInitSuc("init"); });
    }

    internal static void Post(Action answer)
    {
        if (instance == null)
        {
            var go = new GameObject("SDKCallBack");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<SDKCallBack>();
        }
        pending.Enqueue(answer);
    }

    void Update()
    {
        for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
    }
}

public class SDKInterface
{
    static SDKInterface instance;
    public static SDKInterface Instance { get { return instance ?? (instance = new SDKInterface()); } }

    public Action<string> OnInitSuc;
    public Action<SDKLoginResult> OnLoginSuc;
    public Action<string> OnLoginFail;
    public Action OnLogout;
    public Action<SDKPayResult> OnPaySuc;
    public Action<string> OnPayFail;
    public Action<SDKConfigParams> OnGetConfigInfo;
    public Action<string> OnGetNoticeSuc;
    public Action<string> OnShowNoticeSuc;
    public Action<string> OnSwitchAccountFail;
    public Action<string> OnGetSuperPropertiesSuc;

    // Settings: SDK_PT_ID, SDK_REFER, SDK_USER_ID, SDK_TOKEN (the user id and token default to ones made from the device id).
    static string Setting(string name, string fallback)
    {
        string v = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(v) ? fallback : v;
    }

    public void GetConfigInfo()
    {
        var result = new SDKConfigParams { pt_id = Setting("SDK_PT_ID", ""), refer = Setting("SDK_REFER", "") };
        SDKCallBack.Post(() => { if (OnGetConfigInfo != null) OnGetConfigInfo(result); });
    }

    public void Login() { LoginAs(Setting("SDK_USER_ID", "dev_" + Device.getUniqueId())); }

    public void LoginCustom(SDKLoginParams data) { if (string.IsNullOrEmpty(data.accountName)) Login(); else LoginAs(data.accountName); }

    public void SwitchAccout() { Login(); }

    void LoginAs(string userId)
    {
        var result = new SDKLoginResult { userId = userId, token = Setting("SDK_TOKEN", "token_" + userId) };
        SDKCallBack.Post(() => { if (OnLoginSuc != null) OnLoginSuc(result); });
    }

    public void Logout() { SDKCallBack.Post(() => { if (OnLogout != null) OnLogout(); }); }

    // There is no store here: every payment answers unpaid.
    public void Pay(SDKPayparams data) { SDKCallBack.Post(() => { if (OnPayFail != null) OnPayFail(data.productId); }); }

    public void RestorePay() { }

    // No notices are published: the answer is an empty url.
    public void OnGetNotice(TNNotice type, string serverId) { SDKCallBack.Post(() => { if (OnGetNoticeSuc != null) OnGetNoticeSuc(""); }); }

    public void OnShowNotice(TNNotice type, string serverId) { SDKCallBack.Post(() => { if (OnShowNoticeSuc != null) OnShowNoticeSuc(""); }); }

    public void Exit() { Log("Exit"); }
    public void JumpUrl() { Log("JumpUrl"); }
    public void Exchange(string code) { Log("Exchange " + code); }
    public void PushMsg(SDKPushParams data) { Log("PushMsg " + data.msgId); }
    public void CancelPushMsg(string msgId) { Log("CancelPushMsg " + msgId); }
    public void SumbitInfo(SDKTNSumbitInfo data) { Log("SumbitInfo " + data.type + " role " + data.roleId); }
    public void TrackEv(TNGameEv eventId, TNRet ret, string msg) { Log("TrackEv " + eventId + " " + ret + " " + msg); }
    public void TrackGame(int type, SDKPvpInfoParams info) { Log("TrackGame " + type + " " + info.battleid); }
    public void ShowOrHideBallView(bool isShow) { }
    public void ShowUserCenter() { Log("ShowUserCenter"); }

    // Analytics: events are written to the log and sent nowhere.
    public void OnTGameLogin(string uid) { Log("TGame login " + uid); }
    public void OnTGameLogout() { Log("TGame logout"); }
    public void OnTGameTrack(string key) { Log("TGame track " + key); }
    public void OnTGameTrack(string key, Dictionary<string, object> json) { Log("TGame track " + key + " " + Text(json)); }
    public void OnTGameTrack(string key, Dictionary<string, object> json, long timestamp) { Log("TGame track " + key + " " + Text(json) + " at " + timestamp); }
    public void OnTGameDataTimeEvent(string key) { Log("TGame time event " + key); }
    public void OnTGameSetProperties(Dictionary<string, object> json) { Log("TGame set properties " + Text(json)); }
    public void OnTGameUnsetProperties(string key) { Log("TGame unset property " + key); }
    public void OnTGameClearProperties() { Log("TGame clear properties"); }
    public void OnTGameUserSet(Dictionary<string, object> json) { Log("TGame user set " + Text(json)); }
    public void OnTGameUserSetOnce(Dictionary<string, object> json) { Log("TGame user set once " + Text(json)); }
    public void OnTGameUserAdd(Dictionary<string, object> json) { Log("TGame user add " + Text(json)); }
    public void OnTGameUserDelete() { Log("TGame user delete"); }
    public void OnTGameSetIdentify(string identify) { Log("TGame identify " + identify); }
    public void OnTGameGetIdentify() { }

    static string Text(Dictionary<string, object> json) { return MiniJSON.Json.Serialize(json); }
    static void Log(string line) { Debug.Log("[SDK] " + line); }
}
