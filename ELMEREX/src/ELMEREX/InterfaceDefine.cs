using UnityEngine;

namespace ELMEREX
{
    #region Cube
    /// <summary>
    /// 场景Cube初始化数据结构
    /// </summary>
    public struct RubikItemInfo
    {
        public int itemid;
        public int corner;//第几角,对应方块一角
        public int side;//第几边,对应方块一边
    }

    /// <summary>
    /// Cube类型
    /// </summary>
    public enum CubeType
    {
        /// <summary>
        /// 6 + 8 + 12 = 26, the outer pieces of a 3x3x3 cube.
        /// </summary>
        Center, //中心(6)
        Corner, //角(8)
        Side, //边(12)
    }

    public enum RotateAxis
    {
        X,
        Y,
        Z,
        /// <summary>
        /// None is last (3), so default(RotateAxis) is X, not None.
        /// </summary>
        None,
    }

    public enum RotateDirection
    {
        ClockWise,
        AntiClock,
        /// <summary>
        /// None is 2, so default(RotateDirection) is ClockWise.
        /// </summary>
        None,
        Clockwise = ClockWise,
        Clock = ClockWise,
        Right = ClockWise,
    }

    public enum RotateLayer
    {
        Layer0,
        Layer1,
        Layer2,
        /// <summary>
        /// None is 3, so default(RotateLayer) is Layer0.
        /// </summary>
        None,
    }
    #endregion

    #region Input
    /// <summary>
    /// Inside namespace ELMEREX this hides the global InputType; write global::InputType for the
    /// Click/Drag/Press one.
    /// </summary>
    public enum InputType
    {
        Default,
        Gesture, //游戏过程中输入
        Click, //点击输入
        Guide, //引导
    }
    #endregion


    #region Command
    public interface ICommand
    {
        bool CanExecute();
        void Execute();
    }

    public interface IExecFunc
    {
        /// <summary>
        /// Parameters arrive as raw strings; each implementation parses its own.
        /// </summary>
        void Init(string[] param);
        void Exec();
    }

    /// <summary>
    /// Command类型,Net-消息.
    /// </summary>
    public enum CommandEffType
    {
        /// <summary>
        /// Nothing uses 4 or 26; the codes are explicit, so new kinds must take unused numbers.
        /// </summary>
        None = 0,
        Walk = 1, //行走(抓)
        AddProp = 2, //形成类似(消)
        TriggerEventProp = 3, //触发事件
        Hurt = 5, //受伤
        DeSheild = 6, //护盾
        DeProp = 7, //减少道具
        AttackCube = 8, //攻击cube
        Heal = 9, //治疗
        AddSheild = 10, //设置护盾
        RefreshProp = 12, //刷新事件道具
        TriggerEvent = 13, //触发事件
        CreateEventProp = 14, //生成事件type为（1 2 3）对应的prop数值
        RepairCube = 15, //修复cube
        TripleEventProp = 16, //处理3个可以触发的事件道具
        PassiveSkill = 17, //被动技能
        RefreshCD = 18, //刷新cd
        FinishPassiveSkill = 19, //被动技能结束
        ActiveSkill = 20, //主动技能
        MoveEventProp = 21, //随技能随机移动事件道具
        Attack = 22, //发生攻击
        BanStatus = 23, //禁止事件道具
        DirectMove = 24, //直接位移
        TurnTime = 25, //回合时间数据
        MoveEventPropEnd = 27,  //随技能随机移动事件道具结束
        ChangeRole = 28, //改变人物角色
        ChangeTower = 29, //改变建筑
        ConsumeProp = 30, //吃掉道具
        ChangeTime = 31, //修改时间(通过时间差)
        Exception = 32, //异常事件
        // Other names the effect code reads, for the kinds above.
        MoveProp = MoveEventProp,
        Apply = MoveEventPropEnd,
        MovePlayer = DirectMove,
        EventProp = TriggerEventProp,
        CreateProp = RefreshProp,
        RefreshCube = RefreshProp,
        OilBoom = AttackCube,
        OilUp = RepairCube,
        PlayEffect = PassiveSkill,
        EndPlayEffect = FinishPassiveSkill,
        PassiveSkillTrigger = PassiveSkill,
        PassiveSkillTriggerEnd = FinishPassiveSkill,
        ActiveSkillRangeGroup = ActiveSkill,
        PSkillBattleResult = AddProp,
        AttributeChanged = DeProp,
        SSData = TurnTime,
        // End markers the code names without a number; they take the unused codes.
        EndActiveSkillRangeGroup = 11,
        TriggerEventEnd = 26,
    }

    public enum EffectSource
    {
        Normal, //普通情况
        Attack, //普通攻击
        Walk, //走
        PassiveSkill, //被动技能
        ActiveSkill, //主动技能
        ServerPush, //服务器推送
        TriggerEventProp, //触发几次连锁
    }
    #endregion

    public enum PoolInflationType
    {
        INCREMENT,
        DOUBLE,
    }
}
