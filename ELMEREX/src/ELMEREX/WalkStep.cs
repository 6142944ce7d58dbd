/*
 * Moves the acting player to the face in args[0] and hands the effect list given to SetData to a
 * reward handler from the battle as a walk source.
 */
using UnityEngine;
using System.Collections.Generic;
using protobuf;

namespace ELMEREX
{
    public class WalkStep : EffectBase
    {
        List<protobuf.pbFightEffect> fightEffList;
        public WalkStep(protobuf.pbFightEffect fe) : base(fe)
        {
            
        }

        public override void Logic()
        {
            myPlayer.RoleData.face_id = fightEffect.args[0];
            BattleBase battle = BattleManager.Instance.CurrentBattle;
            RewardHandler handler = battle.RHandler.Get();
            handler.Init(fightEffList, SourceType.Walk);
        }
        public override void SetData(params object[] objs)
        {
            if(objs == null)
            {
                return;
            }
            // The list is deep-copied with protobuf-net, so later changes to the caller's list
            // don't reach the handler. A null objs leaves the list unset.
            fightEffList = ProtoBuf.Serializer.DeepClone<List<pbFightEffect>>(objs[0] as List<pbFightEffect>);
        }
    }
}
