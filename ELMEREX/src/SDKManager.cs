/*
 * Connects the game to the native SDK layer reached through SDKInterface.Instance. Awake stores
 * this scene object in a static field and routes each SDKInterface callback to a private handler
 * here, while the public methods forward game requests the other way. Startup runs as a chain:
 * init success requests config info, and the config reply stores the platform and analytics
 * channel numbers before GameManager.EnterCheckVersion is called. The static Switchaccount flag
 * and the noticing and _currNotice fields hold state between a request and its later callback. The
 * encode methods turn the parameter classes at the end into JSON strings with MiniJSON.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System;
using ELMEREX;

public class SDKManager : MonoBehaviour
{
    /// <summary>
    /// Set only by Awake, so Instance returns null until this component's Awake has run. If a
    /// second SDKManager wakes, it replaces the first here and takes over every SDKInterface
    /// callback.
    /// </summary>
    private static SDKManager _instance;
    /// <summary>
    /// True from an accepted OnGetNotice request until the SDK reports an empty notice URL or a
    /// successful show. While it is true, further OnGetNotice calls are dropped.
    /// </summary>
    private bool noticing = false;

    /// <summary>
    /// Notice type from the last accepted OnGetNotice call, reused by OnGetNoticeSuc when it asks
    /// the SDK to show the notice.
    /// </summary>
    private TNNotice _currNotice = TNNotice.GAME;

    //注销,切换账号
    public static bool Switchaccount = false;

    public static SDKManager Instance
    {
        get{
            return _instance;
        }
    }

    public static string channelId = string.Empty;

    void Awake()
    {
        _instance = this;

        // Each SDKInterface callback is set by plain assignment, which replaces rather than adds a
        // handler. The lambdas only forward to the private handlers below, so a handler can change
        // without touching this wiring.
        SDKCallBack.InitCallback();
        SDKInterface.Instance.OnInitSuc = (msg) =>
        {
            OnInitSuc(msg);
        };

        SDKInterface.Instance.OnLoginSuc = (result) =>
        {
            OnLoginSuc(result);
        };

        SDKInterface.Instance.OnLoginFail = (msg) =>
       {
            OnLoginFail(msg);
       };

        SDKInterface.Instance.OnLogout = () =>
        {
            OnLogout();
        };

        SDKInterface.Instance.OnPaySuc = (result) =>
        {
            OnPayResult(result);
        };

        SDKInterface.Instance.OnPayFail = (productId) =>
        {
            OnPayFail(productId);
        };

        SDKInterface.Instance.OnGetConfigInfo = (result) =>
        {
            OnGetConfigInfo(result);
        };

        SDKInterface.Instance.OnGetNoticeSuc = (url) =>
        {
            OnGetNoticeSuc(url);
        };

        SDKInterface.Instance.OnShowNoticeSuc = (url) =>
        {
            OnShowNoticeSuc(url);
        };

        SDKInterface.Instance.OnSwitchAccountFail = (msg) =>{
          OnSwitchAccountFail(msg);
        };

        SDKInterface.Instance.OnGetSuperPropertiesSuc = (msg) =>
        {
            OnGetSuperPropertiesSuc(msg);
        };
    }

    /// <summary>
    /// Returns local filetime in ms minus the 1601-to-1970 gap in ms. ToFileTime
    /// treats the argument as local time and converts it to UTC, and it throws
    /// ArgumentOutOfRangeException for times before 1601 UTC.
    /// </summary>
    public long ConverDateTimeToJavaMilliSecond(System.DateTime dateTime)
    {
        System.DateTime baseTime = new System.DateTime(1601, 1, 1, 0, 0, 0, 0);
        System.DateTime utcTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        // span is the 1601-to-1970 gap in milliseconds: 11,644,473,600 seconds times 1000, which
        // is 11,644,473,600,000.
        long span = (utcTime.ToFileTimeUtc() - baseTime.ToFileTimeUtc()) / 10000;
        return (dateTime.ToFileTime() / 10000 - span);
    }

    /// <summary>
    /// Same conversion at second resolution. The time is turned into a UTC file time (100 ns ticks
    /// since 1601) and divided by 10,000,000 to get whole seconds. The 1601-to-1970 gap of
    /// 11,644,473,600 seconds is then subtracted, leaving Unix seconds: a local time equal to
    /// 1970-01-01 00:00:05 UTC yields 5. Integer division drops any fraction of a second.
    /// </summary>
    public long ConverDateTimeToJavaSecond(System.DateTime dateTime)
    {
        System.DateTime baseTime = new System.DateTime(1601, 1, 1, 0, 0, 0);
        System.DateTime utcTime = new System.DateTime(1970, 1, 1, 0, 0, 0);
        long span = (utcTime.ToFileTimeUtc() - baseTime.ToFileTimeUtc()) / 10000000;
        return (dateTime.ToFileTime() / 10000000 - span);
    }

    /// <summary>
    /// First link of the startup chain. Once the SDK reports that it is initialised, the message is
    /// ignored and channel config is requested; the reply arrives in OnGetConfigInfo.
    /// </summary>
    private void OnInitSuc(string msg)
    {
        GetConfigInfo();
    }

    //登录成功
    private void OnLoginSuc(SDKLoginResult result){
        // A completed login ends any account switch started by OnLogout or left pending by
        // OnSwitchAccountFail.
        Switchaccount = false;
    }

    private void OnLoginFail(string msg){
        // A failed login immediately starts a new default SDK login, and the switch flag is
        // cleared either way.
        LoginDefault();
        Switchaccount = false;
    }

    //注销，MainScene->BackToLogin
    private void OnLogout(){
        // Order matters here. The login presenter is told about the SDK logout and the flag is
        // raised, then the logout analytics event is sent. Next the game returns to login, and
        // only after that is the SDK asked to switch account.
        LoginPresent login = PresenterMgr.Instance.GetPresenter<LoginPresent>("login");
        login.SDKLogOut();
        Switchaccount = true;

        float offsetTime = Time.realtimeSinceStartup;
        // Seconds online since the last login, computed from two float clocks that are truncated
        // separately: realtimeSinceStartup 125.9 and LastLoginTime 20.5 give 125 - 20 = 105.
        int duration = (int)offsetTime - (int)LoginModel.LastLoginTime;
        UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
        UserModel userModel = userPresent.GetModel<UserModel>();
        // When there is no user model or its userInfo is null, no logout event is sent, but the
        // return to login below still happens.
        if(userModel != null && userModel.userInfo != null)
        {
            ThinkingGameInterface.Instance.LoginOut(userModel.GetUserId(), userModel.userInfo.lv.Value, duration);

        }

        // Needs a scene object named Manager that carries a GameManager. GameObject.Find returns
        // null when no such object exists, and the call below then throws.
        GameManager manager = GameObject.Find("Manager").GetComponent<GameManager>();
        manager.BackToLogin();
        SDKInterface.Instance.SwitchAccout();
    }

    private void OnSwitchAccountFail(string msg)
    {
        // A failed switch leaves the flag set, so the session still counts as switching until a
        // later login success or failure clears it.
        Switchaccount = true;
    }

    private void OnPayResult(SDKPayResult result)
    {
        
    }

    private void OnPayFail(string productID)
    {
       
    }

    private void OnGetConfigInfo(SDKConfigParams result)
    {
        int pt_ID = 0;
        // A pt_id that isn't a 32-bit integer leaves PlatformChannel at its previous value; "15"
        // sets it to 15.
        if (Int32.TryParse(result.pt_id, out pt_ID))
        {
            GlobalStaticData.PlatformChannel = pt_ID;
        }
        GlobalStaticData.PlatformRefer = result.refer;
        // refer is split on underscores and needs at least three parts: "12_abc_7" sets TGChannel
        // to 12 and SubTGChannel to 7, and the middle part is ignored. With fewer parts, both keep
        // their values. int.Parse throws on a non-numeric first or third part, and that ends this
        // handler before EnterCheckVersion.
        string[] strs = result.refer.Split('_');
        if (strs.Length >= 3)
        {
            ThinkingGameInterface.TGChannel = int.Parse(strs[0]);
            ThinkingGameInterface.SubTGChannel = int.Parse(strs[2]);
        }
       
        // Last step of the startup chain. The version check starts only after the channel values
        // above are stored, so the ThinkingGameInterface events sent afterwards carry them.
        GameManager manager = GameObject.Find("Manager").GetComponent<GameManager>();
        
        
        manager.EnterCheckVersion();

    }

    //公告相关
    private void OnGetNoticeSuc(string url)
    {
        // A non-empty URL is shown using the type stored by OnGetNotice and server id "1", and
        // noticing stays true until OnShowNoticeSuc. A null or empty URL ends the request at once.
        if (!string.IsNullOrEmpty(url))
        {
            OnShowNotice(_currNotice, "1");
        }
        else
        {
            noticing = false;
        }
    }

    private void OnShowNoticeSuc(string url)
    {
        noticing = false;
    }

    private void OnGetSuperPropertiesSuc(string msg)
    {

    }

    //SDK支付
    public void Pay(SDKPayparams data)
    {
        // Forwards the data unchanged; the SDK answers through OnPayResult or OnPayFail, both
        // wired in Awake.
        SDKInterface.Instance.Pay(data);

    }

    public void LoginDefault()
    {
        // Starts the SDK's default login; OnLoginFail calls it too, so a failed login is retried
        // through this same path.
        SDKInterface.Instance.Login();
    }

    public void LoginCustom(SDKLoginParams data)
    {
        SDKInterface.Instance.LoginCustom(data);
    }

    //注销
    public void LoginOut()
    {
        // Only asks the SDK to log out. The game-side cleanup lives in OnLogout, which runs when
        // the SDK raises its logout callback.
        SDKInterface.Instance.Logout();
    }

    public void Exit(){
        SDKInterface.Instance.Exit();
    }

    public void RestorePay()
    {
        SDKInterface.Instance.RestorePay();
    }

    public void JumpUrl()
    {
        SDKInterface.Instance.JumpUrl();
    }

    //兑换码
    public void Exchange(string code)
    {
        SDKInterface.Instance.Exchange(code);
    }

    //推送
    public void PushMsg(SDKPushParams data)
    {
        SDKInterface.Instance.PushMsg(data);
    }

    //取消推送
    public void cancelPushMsg(string msgId)
    {
        SDKInterface.Instance.CancelPushMsg(msgId);
    }

    public void GetConfigInfo()
    {
        // Called by OnInitSuc at startup. The reply goes to OnGetConfigInfo, which stores the
        // channels and starts the version check.
        SDKInterface.Instance.GetConfigInfo();
    }

    public void SumbitInfo(SDKTNSumbitInfo data)
    {
        SDKInterface.Instance.SumbitInfo(data);
    }

    public void TrackEv(TNGameEv eventId, TNRet ret, string msg)
    {
        SDKInterface.Instance.TrackEv(eventId, ret, msg);
    }

    //type :1对战开始，2对战结束
    public void TrackGame(SDKPvpInfoParams info , int type = 1)
    {
       // type defaults to 1 and is passed to the SDK before info, the reverse of this method's own
       // parameter order.
       SDKInterface.Instance.TrackGame(type, info);
    }

    //公告相关
    public void OnGetNotice(TNNotice type, string serverId)
    {
        // Only one notice request runs at a time. A call made while noticing is true is dropped
        // and gets no callback. The type is recorded so that OnGetNoticeSuc shows the same kind of
        // notice.
        if (!noticing)
        {
            SDKInterface.Instance.OnGetNotice(type, serverId);
            _currNotice = type;
            noticing = true;
        }
    }

    public void OnShowNotice(TNNotice type, string serverId)
    {
        // Shows a notice directly without checking or changing the noticing guard; OnGetNoticeSuc
        // uses it to display a fetched notice.
        SDKInterface.Instance.OnShowNotice(type, serverId);
    }

    public void ShowOrHideBallView(bool isShow)
    {
        SDKInterface.Instance.ShowOrHideBallView(isShow);
    }

    public void ShowUserCenter()
    {
        SDKInterface.Instance.ShowUserCenter();
    }

    #region TGSDK功能

    public void OnTGameLogin(string uid)
    {
        SDKInterface.Instance.OnTGameLogin(uid);
    }

    public void OnTGameLogout()
    {
        SDKInterface.Instance.OnTGameLogout();
    }

    public void OnTGameTrack(string key, Dictionary<string, object> json)
    {
        SDKInterface.Instance.OnTGameTrack(key,json);
    }

    public void OnTGameSetProperties(Dictionary<string, object> json)
    {
        SDKInterface.Instance.OnTGameSetProperties(json);
    }

    public void OnTGameUnsetProperties(string key)
    {
        SDKInterface.Instance.OnTGameUnsetProperties(key);
    }

    public void OnTGameClearProperties()
    {
        SDKInterface.Instance.OnTGameClearProperties();
    }

    public void OnTGameUserSet(Dictionary<string, object> json)
    {
        SDKInterface.Instance.OnTGameUserSet(json);
    }

    public void OnTGameUserSetOnce(Dictionary<string, object> json)
    {
        SDKInterface.Instance.OnTGameUserSetOnce(json);
    }

    public void OnTGameUserAdd(Dictionary<string, object> json)
    {
        SDKInterface.Instance.OnTGameUserAdd(json);
    }

    public void OnTGameUserDelete()
    {
        SDKInterface.Instance.OnTGameUserDelete();
    }

    public void OnTGameSetIdentify(string identify)
    {
        SDKInterface.Instance.OnTGameSetIdentify(identify);
    }

    public void OnTGameGetIdentify()
    {
        SDKInterface.Instance.OnTGameGetIdentify();
    }

    public void OnTGameTrack(string key)
    {
        SDKInterface.Instance.OnTGameTrack(key);
    }

    public void OnTGameTrack(string key, Dictionary<string, object> json, long timestamp)
    {
        SDKInterface.Instance.OnTGameTrack(key,json,timestamp);
    }

    public void OnTGameDataTimeEvent(string key)
    {
        SDKInterface.Instance.OnTGameDataTimeEvent(key);
    }
    #endregion

    #region 参数转JSON

    public string encodeLoginParams(SDKLoginParams data)
    {
		// Each encode method copies fields into a dictionary and serializes it with MiniJSON's
		// Json.Serialize. The keys are the names written into the JSON, so game_version goes out
		// as gameVersion. Dictionary.Add throws on a repeated key, so each key may appear only
		// once.
		Dictionary<string,object> dic = new Dictionary<string, object>();
		dic.Add("accountName", data.accountName);
		dic.Add("password", data.password);
		dic.Add("serverId", data.serverId);
		dic.Add("serverName", data.serverName);
        dic.Add("gameVersion", data.game_version);
        return Json.Serialize(dic);
	}

	public string encodePayParams(SDKPayparams data)
	{
		Dictionary<string,object> dic = new Dictionary<string, object>();
		dic.Add("productId", data.productId);
		dic.Add("productName", data.productName);
		dic.Add("productDesc", data.productDesc);
		dic.Add("payMode", data.payMode);
		dic.Add("price", data.price);
		dic.Add("buyNum", data.buyNum);
		dic.Add("serverId", data.serverId);
		dic.Add("serverName", data.serverName);
		dic.Add("roleId", data.roleId);
		dic.Add("roleName", data.roleName);
		dic.Add("roleLevel", data.roleLevel);
		dic.Add("vip", data.vip);
		dic.Add("orderID", data.orderID);
		dic.Add("code", data.code);
		dic.Add("extension", data.extension);
        dic.Add("payNotifyUrl", data.payNotifyUrl);
		return Json.Serialize(dic);
	}

	public string encodePushParams(SDKPushParams data)
	{
		// msgId and msgTitle are written as id and title, and the timestamp delay is written as a
		// number.
		Dictionary<string,object> dic = new Dictionary<string, object>();
		dic.Add("id", data.msgId);
		dic.Add("title", data.msgTitle);
        dic.Add("msg", data.msg);
        dic.Add("timestamp", data.timestamp);
		return Json.Serialize(dic);
	}
    //提交信息
    public string encodeTNSumbitInfo(SDKTNSumbitInfo data)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("serverId", data.serverId);
        dic.Add("serverName", data.serverName);
        dic.Add("roleId", data.roleId);
        dic.Add("roleName", data.roleName);
        dic.Add("roleLevel", data.roleLv);
        dic.Add("vip", data.vip);
        dic.Add("balance", data.balance);
        dic.Add("party", data.party);
        dic.Add("ext", data.ext);
        dic.Add("create_time", data.create_time);
        // roleLv is written as roleLevel, and the TNConstants value in type is cast to int so that
        // it is written as a number.
        dic.Add("type", (int)data.type);
        return Json.Serialize(dic);
    }
    //pvp信息
    public string encodePVPInfo(SDKPvpInfoParams data)
    {
        // Every PVP field is a string and keeps its property name as its JSON key.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("drid", data.drid);
        dic.Add("drname", data.drname);
        dic.Add("drlevel", data.drlevel);
        dic.Add("dsid", data.dsid);
        dic.Add("dsname", data.dsname);
        dic.Add("drbalance", data.drbalance);
        dic.Add("dviplevel", data.dviplevel);
        dic.Add("dpname", data.dpname);
        dic.Add("drctime", data.drctime);
        dic.Add("battle_sta", data.battle_sta);
        dic.Add("battle_end", data.battle_end);
        dic.Add("battleid", data.battleid);
        dic.Add("battle_win", data.battle_win);
        dic.Add("ai", data.ai);
        dic.Add("battle_type", data.battle_type);
        return Json.Serialize(dic);
    }
}
#endregion

#region 参数

//支付参数
public class SDKPayparams
{
    //计费点id
    public string productId { get; set; }

    //商品名称
    public string productName { get; set; }

    //商品描述
    public string productDesc { get; set; }

    //支付方式：0-使用sdk计费1-客户端直接计费
    public int payMode { get; set; }

    //商品价格
    public int price { get; set; }

    //购买数量
    public int buyNum { get; set; }

    //购买货币的个数
    public int coinNum { get; set; }

    //区服id
    public string serverId { get; set; }

    //区服名
    public string serverName { get; set; }

    //角色id
    public string roleId { get; set; }

    //角色名
    public string roleName { get; set; }

    //角色等级
    public int roleLevel { get; set; }

    //vip等级
    public string vip { get; set; }

    //订单号
    public string orderID { get; set; }

    //code
    public string code { get; set; }

    //扩展参数：支付后回调时原样返回，长度小于1000
    public string extension { get; set; }

    //服务器回掉url
    public string payNotifyUrl { get; set; }
}

//支付回调参数
public class SDKPayResult
{
    //商品ID
    public string productID { get; set; }

    //商品名称
    public string productName { get; set; }

    //订单号
    public string orderID { get; set; }

    //透传参数
    public string extension { get; set; }
}

//推送参数
public class SDKPushParams
{
    //消息ID
    public string msgId { get; set; }

    //消息标题
    public string msgTitle { get; set; }

    //消息内容
    public string msg { get; set; }

    //延迟推送的时间
    public int timestamp { get; set; }
}

//数数通用参数
public class SDKTNSumbitInfo
{
    //角色ID
    public string roleId { get; set; }

    //角色名称
    public string roleName { get; set; }

    //角色等级
    public int roleLv { get; set; }

    //服务器ID
    public string serverId { get; set; }

    //服务器名称
    public string serverName { get; set; }

    //货币余额
    public int balance { get; set; }

    //vip等级
    public int vip { get; set; }

    //所属公会／部落等
    public string party { get; set; }

    //创建时间
    public long create_time { get; set; }

    //自定义
    public string ext { get; set; }

    //数数事件类型
    public TNConstants type { get; set; }
}

//pvp统计参数
public class SDKPvpInfoParams
{
    //角色ID
    public string drid { get; set; }

    //角色名称
    public string drname { get; set; }

    //角色等级
    public string drlevel { get; set; }

    //服务器ID
    public string dsid { get; set; }

    //服务器名称
    public string dsname { get; set; }

    //货币余额
    public string drbalance { get; set; }

    //公会名称（非必填)
    public string dpname { get; set; }

    //角色VIP级别
    public string dviplevel { get; set; }

    /// <summary>
    /// Written unchanged under the key drctime by encodePVPInfo; like the other fields here it is a
    /// string, so callers format any numeric value themselves.
    /// </summary>
    public string drctime { get; set; }

    //对战开始时间，为PVP统计专门设置
    public string battle_sta { get; set; }

    //对战结束时间，为PVP统计专门设置
    public string battle_end { get; set; }

    //对战ID，为PVP统计专门设置
    public string battleid { get; set; }

    //对战胜利方ID，为PVP统计专门设置（平局是填空字符串）
    public string battle_win { get; set; }

    //是否机器人对战（0：人人对战，1：有玩家参与PVP对战，2：无玩家参与PVP对战）
    public string ai { get; set; }

    //对战模式（1对战，2闪电战，4训练模式）
    public string battle_type { get; set; }
}

#endregion
