/*
 * Global enums, outside any namespace, for tower, dice and emoji states, prop and effect codes,
 * shop, season, server and game stages, plus the PosAndRot pair. Most take implicit values that
 * count from zero in declaration order, so inserting a member renumbers every member after it,
 * while enums with explicit numbers keep theirs. Several members are aliases of another member's
 * number and so are equal to it.
 */
using System;
using UnityEngine;

public enum TowerState
{
    /// <summary>
    /// None is 0, the default of a TowerState field that was never set, and Fail, the last member,
    /// is 17.
    /// </summary>
    None, // 空状态,用于阻塞检测
    Appear,
    Attack,
    Attack_end,
    Attack_idle,
    Attack_prepare,
    Finish,
    Idle,
    Sleep,
    Start,
    Stay,
    Skill,
    Skill_2,
    Skill_start,
    Skill_idle,
    Skill_finish,
    Attack_end_2,
    Fail,
}

public enum Fire_Param_Type
{
    bzier,
    line,
    animation,
}

public enum CallBackSkillType
{
    NONE,
    FIRE,
}
public enum DiceState
{
    None, 
    Finish, 
    Shoot, 
    Sleep, 
    Start, 
}

public enum PropType
{
    /// <summary>
    /// None is -1, outside the explicit codes, which run from 100001 to 100006 and from 100020 to
    /// 100022.
    /// </summary>
    None = -1,
    Attack = 100001, //道具攻击类型
    Sheild = 100002, //道具获得护盾类型
    Heal = 100003,   //道具修理方块类型
    Rotation = 100004,   //道具旋转类型
    Random = 100005,   //道具随机类型
    Energy = 100006,
    Dice = 100020,   //技能骰子技能类型
    Walk = 100021,   //道具行走技能类型
    Ruminate = 100022,   //道具沉思技能类型
}

public enum EffectOffsetTarget
{
    /// <summary>
    /// The explicit codes run without gaps from NONE = 0 to AllOtherTowerHasShield = 17.
    /// </summary>
    NONE = 0,
    MyPlayer = 1,
    FirePos = 2,
    FireDes = 3,
    Target = 4,
    MyUnderFootCube = 5,
    MyUnderFootFace = 6,
    MyTower = 7,
    AllPlayer = 8,
    AllTower = 9,
    AllOtherPlayer = 10,
    AllOtherTower = 11,
    UI = 12,
    Camera = 13,
    OpPlayer = 14,
    OpTower = 15,
    TargetUI = 16,
    AllOtherTowerHasShield = 17,
}
public enum CustomMacros
{
    /// <summary>
    /// Each member carries a MacrosDesc text, and members take values from 0 upward in declaration
    /// order, so ENV_DEVELOP is 0.
    /// </summary>
    [MacrosDesc("开发环境")]
    ENV_DEVELOP,
    [MacrosDesc("测试环境")]
    ENV_TEST,
    [MacrosDesc("GM")]
    GM,
    [MacrosDesc("调试信息显示")]
    IS_DEBUG,
    [MacrosDesc("允许输入IP")]
    ALLOW_IP_INPUT,
    [MacrosDesc("阿强专服")]
    DAMOW_IP,
    [MacrosDesc("志远专服")]
    XuDong_IP,
    [MacrosDesc("显示旋转信息")]
    SHOW_ROT_INFO,
    [MacrosDesc("调试异常后直接进战斗")]
    INSERT_FIGHT,
    [MacrosDesc("跳过新手引导")]
    SKIP_GUIDE,
    [MacrosDesc("测试一键放技能使用")]
    TEST_SKILL,
    [MacrosDesc("正式环境")]
    FORMAL_CONTEXT,
    [MacrosDesc("跳过资源检测")]
    SKIP_VERSION_CHECK,
    [MacrosDesc("SDK登陆")]
    SDK_LOGIN,
    [MacrosDesc("Thinkinggame数据统计(注意：出android包才有意义)")]
    THINKINGGAME_DATA,
    [MacrosDesc("新旋转")]
    TEST_ROTATE,
    [MacrosDesc("UWA")]
    UWA_TEST,
    [MacrosDesc("K哥专用, 其他人不提供技术支持")]
    ROTATE_PARAM,
    [MacrosDesc("开启房间单人模式(仅开发阶段用,正式打包要关闭)")]
    ROOM_SINGLE,
    [MacrosDesc("打包模式，出包时需要勾选(包含PC包，即该非打包模式仅在编辑器下运行)")]
    PACKAGE_MODE,
}

public enum SoundType
{
    MUSIC,
    EFFECT,
}

public enum EnterMode
{
    Normal,
    Insert,
}

public enum Emoji
{
    Idle = 0,
    Appear = 1,//加入游戏
    Sad = 2,
    Happy = 3,
    Show = 4,
    Praise = 5,
    Beg = 6,//快速结束游戏的挽留
}

public enum ImageFontAlign
{
    Left,
    Right,
    Center,
}

public enum SortingLayer
{
    Default,
    Layer1,
    Layer2,
}

public enum ProcessCallBack
{
    PlaySyncEffect,
}

public enum ServerType
{
    None,
    GateWay,
    Game,
    Fight,
    Watch,
}

public enum GameStatus
{
    Gateway,
    Game,
    Fight,
}

/// <summary>
/// 表现动作
/// </summary>
public enum SkillFrameAction
{
    // 空
    None,
    // 循环
    LOOP,
    // 打击
    ATTACK,
    // 播放音效
    PLAY_SOUND,
    // 播放角色动画
    PLAY_ANIMATE,
    // 播放角色特效
    EFFECT,
    // 触发技能处理流程
    PROCESSER,
    // 屏幕震动
    SHAKE,
    // 删除特效
    DELETE_EFFECT,
    // 状态标志
    CHANGE_STATUS,
}
public struct PosAndRot
{
    public Vector3 pos;
    public Quaternion rot;
}

public enum EventEffectionTriggerType
{
    Gen_Event_Prop = 0, // 生成的事件型道具 
    Handle_Cube = 1, // 修复方块 
    Handle_Hp = 2, // 补充或损失hp 
    Rand_Get_Prop = 3, // 随机获取技能 
}

/// <summary>
/// 分类
/// </summary>
public enum ShopType
{
    Undefine, // 未定义 
    Item, // 道具 
    Dice, // 骰子 
    Hero, // 角色 
    Tower, // 炮塔 
    Skin, // 皮肤 
    Consume, // 消耗品（金币和钻石） 
}

public enum SeasonStage
{
    Close, // 未开赛 
    Prepare, // 赛事开始 
    OnGoing, // 赛事进行 
    Result, // 赛事结束 
    /// <summary>
    /// Error is -1, below Close, which is 0.
    /// </summary>
    Error = -1,
}

/// <summary>
/// 输入类型.
/// </summary>
public enum InputType
{
    Click, // 点击 
    Drag, // 拖拽 
    Press, // 按压 
}

public enum FightEffType
{
    /// <summary>
    /// SkillCommon is -1, and every name this enum shares with ELMEREX.CommandEffType carries the
    /// same number, from Walk = 1 to Attack = 22.
    /// </summary>
    SkillCommon = -1,
    None = 0,
    Walk = 1,
    AddProp = 2,
    TriggerEventProp = 3,
    Hurt = 5,
    DeSheild = 6,
    DeProp = 7,
    AttackCube = 8,
    Heal = 9,
    AddSheild = 10,
    RefreshProp = 12,
    TriggerEvent = 13,
    CreateEventProp = 14,
    RepairCube = 15,
    TripleEventProp = 16,
    PassiveSkill = 17,
    RefreshCD = 18,
    FinishPassiveSkill = 19,
    ActiveSkill = 20,
    MoveEventProp = 21,
    TriggerEventPropEnd = 33,
    TurnEnery = 34,
    /// <summary>
    /// SkillDeProp = 700 is 100 times DeProp's 7, and SkillAddProp = 200 is 100 times AddProp's 2.
    /// </summary>
    SkillDeProp = 700,
    SkillAddProp = 200,
    // Other names the effect code reads, for the codes above.
    ReduceHp = Hurt,
    /// <summary>
    /// Each alias equals its target, so a switch cannot list both as case labels, and ToString on
    /// such a value may return either name.
    /// </summary>
    AddHp = Heal,
    AddShield = AddSheild,
    ChangeShield = DeSheild,
    RebornShield = DeSheild,
    ChangeItem = RefreshProp,
    TraverseBoom = AttackCube,
    SkillId = ActiveSkill,
    SkillValue = TurnEnery,
    Attack = 22,
    PassiveSkillBegin = PassiveSkill,
    PassiveSkillEnd = FinishPassiveSkill,
    // Passive-chain codes remapped from the server's (100 times the server code, as above).
    PassiveSkillAdd = SkillAddProp,
    /// <summary>
    /// PassiveEventProp = 1400 is 100 times CreateEventProp's 14, and PassiveSkillAdd equals
    /// SkillAddProp, 200.
    /// </summary>
    PassiveEventProp = 1400,
}

public enum GameStage
{
    /// <summary>
    /// Stages count from None = 0 to Over = 10 in declaration order.
    /// </summary>
    None,
    Loading,
    Transition,
    Prepare,
    NewTurn,
    EventJudge,
    StageStart,
    StagePrefinish,
    StageEnd,
    TurnEnd,
    Over,
}

public enum PlayerType
{
    /// <summary>
    /// Unknow is -1, so LocalPlayer is 0, OtherPlayer 1 and AIController 2.
    /// </summary>
    Unknow = -1,
    LocalPlayer,
    OtherPlayer,
    AIController,
}

public enum SourceType
{
    Walk,
    Push,
    TriggerEventProp,
    Skill,
}
