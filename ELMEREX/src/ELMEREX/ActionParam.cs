/*
 * Data record for one fight effect: its type, involved ids, a value and an overflow flag.
 */
using UnityEngine;

namespace ELMEREX
{
    public class ActionParam
    {
        public FightEffType Type;
        //0-玩家id 1-卡牌id 2-状态id
        public int? Uid;
        //技能id或状态id
        public int id;
        //属性值
        public int Value;
        //卡牌Id 
        public int? TargetId;
        public bool IsOverFlover;
    }
}
