/*
 * Builds analytics events and user properties for game actions and hands them to SDKManager's
 * OnTGame methods. Most methods fill a fresh dictionary with the role id, the server "1" and the
 * static TGChannel and SubTGChannel values. SDKManager.OnGetConfigInfo sets those channel values
 * from the config reply, and they stay 0 until it runs. Register, SetCommonProperties,
 * SetUserProperties, Login, LoginOut and LevelUp take the user id as a parameter; the rest read it
 * from the user presenter's model, so they need a loaded user. CoinChannel is set by a caller
 * before GetCoin or UseCoin, which clear it after reporting.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using ELMEREX;

public class ThinkingGameInterface
{

    /// <summary>
    /// Created on the first read of Instance and kept for the rest of the run. The class has no
    /// instance fields, so this object only groups the methods.
    /// </summary>
    private static ThinkingGameInterface _instance = null;
    
    /// <summary>
    /// Source of a coin gain or spend, set by callers before GetCoin or UseCoin. Each of those
    /// reports it once and resets it to 0, so a later report made without setting a new value sends
    /// 0.
    /// </summary>
    public static int CoinChannel = 0;
    //一级渠道
    public static int TGChannel = 0;

    //子渠道
    public static int SubTGChannel = 0;

    public ThinkingGameInterface()
    {
    

    }

    public static ThinkingGameInterface Instance
	{
		get{ 
            if (_instance == null)
            {
                _instance = new ThinkingGameInterface();
            }
			return _instance;
		}
	}

    //注册
    public void Register(int uid, int creattime)
    {
        // Register sends two things: first a register event with the level fixed at 1, then a user
        // property holding the register time.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = uid.ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_level] = 1;
        SDKManager.Instance.OnTGameTrack(TGEventDefine.register, dic);

        // Any SystemException raised while building or sending the register_time property is
        // swallowed. Only that update is lost, because the register event above has already been
        // sent.
        try
        {
            dic = new Dictionary<string, object>();
            dic[TGPropertiesDefine.role_id] = uid.ToString();
            // creattime is taken as Unix seconds, counted from 1970-01-01 UTC, and converted to
            // local time.
            dic[TGPropertiesDefine.register_time] = SDKManager.Instance.ConverDateTimeToJavaSecond(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(creattime).ToLocalTime());
            SDKManager.Instance.OnTGameUserSet(dic);
        }
        catch (SystemException ex)
        {

        }
    }

    //用户常用属性
    public void SetCommonProperties(int uid, int level)
    {
        // Sends the same five values as SetUserProperties, but through OnTGameSetProperties rather
        // than OnTGameUserSet.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_id] = uid.ToString();
        dic[TGPropertiesDefine.role_level] = level;
        SDKManager.Instance.OnTGameSetProperties(dic);
    }
    //设置用户标识信息接
    public void SetUserProperties(int uid, int level)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = uid.ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_level] = level;
        SDKManager.Instance.OnTGameUserSet(dic);
    }

    //设置单个属性
    public void SetUserOneProperties(string key, object value)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();

        dic[TGPropertiesDefine.role_id] = model.GetUserId().ToString();
        // The given key is written after role_id, so passing the role_id key itself replaces the
        // user id with value.
        dic[key] = value;
        SDKManager.Instance.OnTGameUserSet(dic);
    }

    //设置名字
    public void SetUserName(string name)
    {
        UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = model.GetUserId().ToString();
        dic[TGPropertiesDefine.role_name] = name;
        SDKManager.Instance.OnTGameUserSet(dic);
    }

    //改名
    public void ChangeName(string name, int level)
    {
        UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = model.GetUserId().ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        // The setnickname event carries no name. The new name reaches the SDK only through the
        // user property that SetUserName sets after this event.
        SDKManager.Instance.OnTGameTrack(TGEventDefine.setnickname, dic);
        SetUserName(name);
    }
    
    //登陆
    public void Login(int uid, int level)
    {
        // Order: the uid goes to OnTGameLogin first, then the login event is tracked, then
        // latest_login_time is set on the user.
        SDKManager.Instance.OnTGameLogin(uid.ToString());

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = uid.ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_level] = level;
        SDKManager.Instance.OnTGameTrack(TGEventDefine.login, dic);
        try
        {
            dic = new Dictionary<string, object>();
            dic[TGPropertiesDefine.role_id] = uid.ToString();
            // DateTime.Now is local time, so the conversion gives the current Unix seconds. A
            // failure here is caught below and drops only this property, not the login event.
            dic[TGPropertiesDefine.latest_login_time] = SDKManager.Instance.ConverDateTimeToJavaSecond(DateTime.Now);
            SDKManager.Instance.OnTGameUserSet(dic);
        }
        catch (SystemException ex)
        {

        }
      
    }

    //登出
    public void LoginOut(int uid, int level, int duration)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = uid.ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_level] = level;
        // duration is the whole-second value that SDKManager.OnLogout computes from
        // realtimeSinceStartup minus the last login time.
        dic[TGPropertiesDefine.online_time] = duration;
        SDKManager.Instance.OnTGameTrack(TGEventDefine.logout, dic);
    }

    //升级
    public void LevelUp(int uid, int level, int oldlevel)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = uid.ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_level] = level;
        dic[TGPropertiesDefine.last_level] = oldlevel;
        // levelup_count is the number of levels gained at once: going from level 3 to level 5
        // gives 2.
        dic[TGPropertiesDefine.levelup_count] = level - oldlevel;
        SDKManager.Instance.OnTGameTrack(TGEventDefine.levelup, dic);
    }

    //主角剧情完成
    public void GuideFinish(int level)
    {
        UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = model.GetUserId().ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        SDKManager.Instance.OnTGameTrack(TGEventDefine.guidefinish, dic);
    }

    //主角剧情步骤
    public void GuideStep( int step, int level)
    {
        UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = model.GetUserId().ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.guide_step] = step;
        SDKManager.Instance.OnTGameTrack(TGEventDefine.guidestep, dic);
    }

    //战斗开始
    public void StartFight(int fightid, int tower, int role)
    {
        UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = model.GetUserId().ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_level] = model.GetLv();
        dic[TGPropertiesDefine.fight_type] = fightid;
        dic[TGPropertiesDefine.fight_tower] = tower;
        dic[TGPropertiesDefine.fight_role] = role;
        // DefaultRSolution is checked first, so it wins when both flags are set: DefaultRSolution
        // gives 1, otherwise RSolution1 gives 2, and neither gives 3. FightResult repeats the same
        // mapping, so both fight events report the same value.
        if (Data.Setting.DefaultRSolution)
        {
            dic[TGPropertiesDefine.rotate_type] = 1;
        }
        else if (Data.Setting.RSolution1)
        {
            dic[TGPropertiesDefine.rotate_type] = 2;
        }
        else
        {
            dic[TGPropertiesDefine.rotate_type] = 3;
        }
        SDKManager.Instance.OnTGameTrack(TGEventDefine.fight_enter, dic);
    }

    //战斗结果
    public void FightResult(int fightid, int tower, int role, int duration, int rank)
    {
        UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = model.GetUserId().ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_level] = model.GetLv();
        dic[TGPropertiesDefine.fight_type] = fightid;
        dic[TGPropertiesDefine.fight_tower] = tower;
        dic[TGPropertiesDefine.fight_role] = role;
        dic[TGPropertiesDefine.fight_duration] = duration;
        dic[TGPropertiesDefine.fight_rank] = rank;
        SeasonModel m = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season").GetModel();
        // rank is the season level for the player's best score, looked up from
        // FightSeasonInfo.max_score. This needs the season presenter's model and its
        // FightSeasonInfo to be loaded.
        int roomlv = Data.GetCurrentSeasonLevel(m.FightSeasonInfo.max_score.Value);
        dic[TGPropertiesDefine.rank] = roomlv;
        if (Data.Setting.DefaultRSolution)
        {
            dic[TGPropertiesDefine.rotate_type] = 1;
        }
        else if (Data.Setting.RSolution1)
        {
            dic[TGPropertiesDefine.rotate_type] = 2;
        }
        else
        {
            dic[TGPropertiesDefine.rotate_type] = 3;
        }
        SDKManager.Instance.OnTGameTrack(TGEventDefine.fight_result, dic);
    }

    //创建房间
    public void CreateRoom()
    {
        // CreateRoom, InviteRoom and AcceptRoom send the same five fields and differ only in the
        // event name.
        UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = model.GetUserId().ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_level] = model.GetLv();
        SDKManager.Instance.OnTGameTrack(TGEventDefine.room_open, dic);
    }

    //邀请房间
    public void InviteRoom()
    {
        UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = model.GetUserId().ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_level] = model.GetLv();
        SDKManager.Instance.OnTGameTrack(TGEventDefine.room_invite, dic);
    }

    //接受房间
    public void AcceptRoom()
    {
        UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = model.GetUserId().ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_level] = model.GetLv();
        SDKManager.Instance.OnTGameTrack(TGEventDefine.room_accept, dic);
    }

    //获取杞石
    public void GetCoin(int deltacount)
    {
        UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = model.GetUserId().ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_level] = model.GetLv();
        // The amount goes under get_coin_count and CoinChannel under get_channel. UseCoin also
        // puts the amount under get_coin_count but puts the channel under use_channel.
        dic[TGPropertiesDefine.get_coin_count] = deltacount;
        dic[TGPropertiesDefine.get_channel] = CoinChannel;
        SDKManager.Instance.OnTGameTrack(TGEventDefine.get_coin, dic);
        // Reset after sending so that this channel is not carried into the next coin report.
        CoinChannel = 0;
    }

    //花费宝石
    public void UseCoin(int deltacount)
    {
        UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic[TGPropertiesDefine.role_id] = model.GetUserId().ToString();
        dic[TGPropertiesDefine.server] = "1";
        dic[TGPropertiesDefine.channel] = TGChannel;
        dic[TGPropertiesDefine.subchannel] = SubTGChannel;
        dic[TGPropertiesDefine.role_level] = model.GetLv();
        dic[TGPropertiesDefine.get_coin_count] = deltacount;
        dic[TGPropertiesDefine.use_channel] = CoinChannel;
        SDKManager.Instance.OnTGameTrack(TGEventDefine.use_coin,  dic);
        CoinChannel = 0;
    }
    
};

/// <summary>
/// Event names passed as keys to SDKManager.OnTGameTrack; each string equals its field name.
/// </summary>
public class TGEventDefine
{
    //用户注册事件
    public static String register = "register";

    //用户登陆事件
    public static String login = "login";

    //用户退出事件
    public static String logout = "logout";

    //主角剧情步骤
    public static String guidestep = "guidestep";

    //主角剧情完成
    public static String guidefinish = "guidefinish";

    //战斗开始
    public static String fight_enter = "fight_enter";

    //战斗结束
    public static String fight_result = "fight_result";

    //设置昵称
    public static String setnickname = "setnickname";

    //角色升级
    public static String levelup = "levelup";

    //创建房间
    public static String room_open = "room_open";

    //邀请房间
    public static String room_invite = "room_invite";

    //接受房间
    public static String room_accept = "room_accept";

    //钻石花费
    public static String use_coin = "use_coin";

    //钻石获得
    public static String get_coin = "get_coin";

}
