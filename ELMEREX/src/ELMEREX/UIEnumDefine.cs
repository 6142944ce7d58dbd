/*
 * Enums for UI choices such as dice faces, standing directions, tips, rewards, button colours and
 * network tip modes. Values count from zero in declaration order, except in RewardType, where the
 * explicit None = 0 makes Default 1.
 */
using UnityEngine;

namespace ELMEREX
{
    public enum DiceType
    {
        Top,
        Left,
        Right,
        /// <summary>
        /// Self shares Top's value 0, so Self and Top compare equal.
        /// </summary>
        Self = Top,
    }

    public enum StandDirection
    {
        X_Plus,
        X_Minus,
        Y_Plus,
        Y_Minus,
        Z_Plus,
        Z_Minus,
    }

    public enum TipsType
    {
        Default,
        FloatText,
        DialogWithConfirm,
        DialogWithConfirmCancel,
    }

    public enum FloatTextDir
    {
        Up,
        Down,
        Left,
        Right,
    }

    public enum RewardType
    {
        None = 0,
        Default, //默认模式：收到什么奖励就显示什么奖励
        Gift, //礼包
        WinReward, //胜利奖励（翻倍）
        SkillProp,  //技能道具（翻倍）
        Attach,
    }

    public enum ButtonColor
    {
        Default,
        Red,
        Green,
        Yellow,
    }

    public enum NetTipsMode
    {
        Tips,
        Loading,
        STR_XML = Tips,
    }

    public enum UIDirection
    {
        Top,
        Left,
        Right,
    }
}
