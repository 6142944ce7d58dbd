namespace ELMEREX
{
    #region 战斗指令
    /// <summary>
    /// pbRubikCube.game_stage values; they follow GameStage.
    /// </summary>
    public enum BattleStage
    {
        BATTLE_STAGE_END = (int)GameStage.StageEnd,
    }

    /// <summary>
    /// Server-side pbFightCmd.act values that are applied without settling a rotation first.
    /// The code names no number for them; they follow FightCmdDefine's last id (16).
    /// </summary>
    public enum FightCmdAct
    {
        Add = 17,
        RepairSheild,
        DamageCube,
        DeRepairItem,
        GemSkillTimer,
        FixItemSkill,
        FixProp,
        KillRole,
        GoodsK,
        HurtItem,
    }

    /// <summary>
    /// Skill acts (pbFightCmd.act) that pick the shield and hp effects; numbered after FightCmdAct.
    /// </summary>
    public enum CmdActEnum
    {
        Act_Rock = 27,
        Act_AddDamageAndShield,
        Act_AoeXiuZhi,
        Act_HitBackDamage,
    }

    /// <summary>
    /// pbFightCmd.act of the commands that produce a FightEffectBase (FightCmdDefine ids).
    /// </summary>
    public enum PlayerActionType
    {
        PlayerActionAttack = FightCmdDefine.Attack,
        PlayerActionMove = FightCmdDefine.UseDice,
        PlayerActionSkill = FightCmdDefine.Skill,
    }

    /// <summary>
    /// Item taps on a cube in RubikBattle and PveBattle.
    /// </summary>
    public static class FightCommandType
    {
        public const int Attack = FightCmdDefine.Attack;
        public const int Sheild = FightCmdDefine.UseShield;
        public const int Heal = FightCmdDefine.RegHP;
    }

    /// <summary>
    /// Item taps on a cube in ObserverBattle.
    /// </summary>
    public static class CommandType
    {
        public const int Attack = FightCmdDefine.Attack;
        public const int Def = FightCmdDefine.UseShield;
        public const int Heal = FightCmdDefine.RegHP;
    }

    /// <summary>
    /// pbDungeonData entry status; 0 is the dungeon still to play.
    /// </summary>
    public enum DungeonStatus
    {
        Dungeon_Init = 0,
    }
    #endregion

    #region 战斗表现
    /// <summary>
    /// pbFightEffect.type codes built by the local (Pve) commands; they are CommandEffType codes.
    /// </summary>
    public enum FightEffectType
    {
        Walk = (int)CommandEffType.Walk,
        GetItem = (int)CommandEffType.AddProp,
        EmbedTrigger = (int)CommandEffType.TriggerEventProp,
        ReduceHp = (int)CommandEffType.Hurt,
        BreakShield = (int)CommandEffType.DeSheild,
        UseItem = (int)CommandEffType.DeProp,
        UpdateItem = (int)CommandEffType.RefreshProp,
    }

    /// <summary>
    /// Server pbFightEffect.type codes read by the FightEffectMgr path. PassiveSkillAdd and
    /// PassiveEventProp are remapped to their FightEffType codes (100 times the server code).
    /// </summary>
    public enum EffectType
    {
        WALK = (int)CommandEffType.Walk,
        PassiveSkillAdd = (int)CommandEffType.AddProp,
        PassiveEventProp = (int)CommandEffType.CreateEventProp,
        PassiveSkillHead = (int)CommandEffType.PassiveSkill,
        PassiveSkillEnd = (int)CommandEffType.FinishPassiveSkill,
        ShowEffectType = (int)CommandEffType.Attack,
        SkillAddProp = (int)FightEffType.SkillAddProp,
        SkillDeProp = (int)FightEffType.SkillDeProp,
    }

    /// <summary>
    /// pbFightEffect.type codes inside a triggered event prop. Rotation and row move have no
    /// number in the code and take codes after the last known one (34).
    /// </summary>
    public enum EventType
    {
        EVENT_PROP = (int)CommandEffType.TriggerEventProp,
        BEGIN_GROUP_SKILL = (int)CommandEffType.TriggerEventProp,
        END_GROUP_SKILL = (int)FightEffType.TriggerEventPropEnd,
        HURT_PROP = (int)CommandEffType.DeProp,
        ROTATION = 35,
        ROW_MOVE = 36,
    }

    /// <summary>
    /// config_event_prop ids of the bomb props; the code names no number for them.
    /// </summary>
    public enum EventPropId
    {
        BoomEffect = 101201,
        BombEff2 = 101202,
    }

    /// <summary>
    /// config_event_prop.type
    /// </summary>
    public enum SkillActiveType
    {
        Passive = 1,
    }

    /// <summary>
    /// config sync field: SYNC_START waits for the skill's callback like sync 1 of the active and
    /// passive skill tables.
    /// </summary>
    public enum SkillSyncType
    {
        ASYNC = 0,
        SYNC_START = 1,
    }

    /// <summary>
    /// ProcesserCallBack id; the other callers pass 1.
    /// </summary>
    public enum SkillCallBackType
    {
        OnSkillEnd = 1,
    }

    /// <summary>
    /// Effect index in config_prop(100002).use_effect; the code gives no order, this is a guess.
    /// </summary>
    public enum CreateType
    {
        Normal,
        BreakP,
        PromptP,
        Repair,
        BreakN,
        NBreakN,
    }

    /// <summary>
    /// Cube status in pbCube.status and the RepairCube effect: 0 is whole, above 0 broken.
    /// </summary>
    public enum CubeState
    {
        Default = 0,
    }

    /// <summary>
    /// Face index on a layer; 8 is the layer centre.
    /// </summary>
    public enum GameFaceId
    {
        GFId_Center = 8,
    }

    /// <summary>
    /// skill.bin routine ids; the code names no number for them.
    /// </summary>
    public enum GameSkillId
    {
        GSID_EventMove = 1,
        GSID__NJLY = 2,
        GSID_Gasoline = 10,
    }

    /// <summary>
    /// Sound ids; the same sounds FightView plays by number.
    /// </summary>
    public enum SoundEffectId
    {
        Count_Down = 30001,
        Redlight = 30002,
        Turn_Notice = 30005,
        Skill_Charge_Full = 30010,
        Roll = 60001,
    }
    #endregion

    #region 好友
    /// <summary>
    /// pbFollowUser.relation, as ChatListView reads it (1, 2, 3; 3 is mutual).
    /// </summary>
    public enum RelationType
    {
        MyFollowHeOnly = 1,
        MyFollowHeBoth = 2,
        HeFollowMeOnly = 3,
        RT_Follow_Each = 3,
    }

    public enum OnlineState
    {
        Off = 0,
        On = 1,
    }

    public enum BattleState
    {
        Battle = 2,
        BanUse = 3,
    }

    /// <summary>
    /// config_unlock ids for Data.CheckConditon.
    /// </summary>
    public static class ConditionType
    {
        public const int ObserverFight = 19;
    }
    #endregion

    /// <summary>
    /// Item ids of the currencies (config_item).
    /// </summary>
    public enum CombatTabType
    {
        Diamond = 1,
        Gold = 2,
    }

    /// <summary>
    /// Presenter and view keys (FrameworkFactory).
    /// </summary>
    public static class FormType
    {
        public const string Fight = FrameworkFactory.FightP;
        public const string ObserverFight = FrameworkFactory.ObserverFightP;
    }

    public static class FormName
    {
        public const string ObserverFight = FrameworkFactory.ObserverFightV;
    }

    public static class PlayMode
    {
        public const string Fight = FrameworkFactory.FightP;
        public const string Prefab = FrameworkFactory.PrefabP;
    }

    public static class AssetBundleName
    {
        public const string UI_COMMON = "ui/common";
        public const string UI_SEASON = "ui/season";
    }

    public static class StringDefine
    {
        public const string COMMON_OTHERS = "common_others";
    }

    public static class StringTable
    {
        public static string Get(string key)
        {
            return Data.GetLanguageValue(key);
        }
    }
}
