using UnityEngine;
using System.Collections;
public enum UIPanelType
{
    Alert,
    Guide,
    Tips, //提示层
    Story, //剧情
    Dialog, //对话框
    Reward,
    Pop, //弹出层
    Base, //基本界面
}

//游戏模式
public enum GameMode
{
    None = 0,
    Room,       //房间模式
    Normal,     //普通模式(一定时间内分数低的扣水晶，高的加，多倍奖励未知)
    Ranking,    //排位模式(杯赛)
    Practice,   //练习模式
    Dungeon,    //闯关模式(挑战)
    /// <summary>
    /// Fixed at 99, apart from the running sequence where None = 0 and Room to Dungeon are 1 to 5.
    /// </summary>
    Campaign = 99,   //战役模式(杯赛)
}

//网络错误类型
public enum NetWorkError
{
    None,
    NotReachable,
    TcpNotConnected,
    TcpClosed,
}

//TalkingData事件Id_Ev命名规则:模块名+类型关键词+其他
public enum TNGameEv
{
    /// <summary>
    /// The codes are explicit; keep the existing numbers and give new events unused ones.
    /// </summary>
    INIT_PUSH = 1,      //资源初始化阶段,发起消息推送权限
    CHECK_UPDATE = 2,   //检测更新
    DOWNLOAD_UPDATE = 3,//下载更新
    UPDATE_FINISH = 4,  //资源更新成功且解压完成
    SHOW_NOTICE = 5,    //展示游戏公告
    SHOW_ENTER_GAME = 6,//点击进入游戏
    SELECT_SERVER = 7,  //选择区服
    SELECT_PERSON = 8,  //选择角色
    INPUT_ROLE_NAME = 9,//输入角色名称
    SELECT_ROLE = 10,   //选择角色类型
    LOAD_RES = 11,      //进入游戏前的loading
    ENTER_GAME = 12,    //进入游戏
}

/// <summary>
/// TalkingData常量
/// </summary>
public enum TNConstants
{
    //事件提交类型
    SUBMIT_TYPE_CREATE = 1,     //新建
    SUBMIT_TYPE_ENTER = 2,      //进入
    SUBMIT_TYPE_UPGRADE = 3,    //升级
    SUBMIT_TYPE_EXT = 4,        //扩展
    SUBMIT_TYPE_UPDATE = 5,     //更新版本
}


/// <summary>
/// 返回状态
/// </summary>
public enum TNRet
{
    /// <summary>
    /// Starts at 1, so default(TNRet), 0, matches no member.
    /// </summary>
    SUCC = 1,//成功
    ERR = 2, //失败
}

//登录类型
public enum TNNotice
{
    LOGIN = 1,
    GAME = 2,
    QUESTION = 3,
    EXT = 4,
}

/// <summary>
/// Bit flags: Both = 3 joins Positive (1) and Negotive (2); test them with a mask.
/// </summary>
public enum SNGStyle
{
    None = 0,
    Positive = 1 << 0,
    Negotive = 1 << 1,
    Both = Positive | Negotive,
}
