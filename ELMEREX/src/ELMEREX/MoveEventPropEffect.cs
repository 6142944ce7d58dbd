/*
 * Moves an event prop from one cube face to another. Logic reads source layer and index, prop id,
 * and target layer and index from the effect's args, and looks up the source prop object.
 * RoutineCallback clears the source face and places the prop on the target face when the target
 * layer is 2 or less. It then runs any follow-up effects given by SetData and marks the effect
 * complete.
 */
using System.Collections.Generic;
using DG.Tweening;
using protobuf;
using UnityEngine;
using UnityEngine.UI;
namespace ELMEREX
{
    public class MoveEventPropEffect : EffectBase
    {
        private int sourceLayer;
        private int sourceIndex;
        private int propid;
        private int targetLayer;
        private int targetIndex;
        private List<pbFightEffect> cbeffect;
        private FireBase fireScript;
        public MoveEventPropEffect(pbFightEffect pb) : base(pb){
            cbeffect = new List<pbFightEffect>();
        }

        public override void SetData(params object[] objs){
            // Reads only the first object; anything that is not a List of pbFightEffect gives
            // null, which RoutineCallback checks for.
            cbeffect = objs[0] as List<pbFightEffect>;
        }

        public override void Logic(){
            // The args must hold at least five values in this order.
            sourceLayer = fightEffect.args[0];
            sourceIndex = fightEffect.args[1];
            propid = fightEffect.args[2];
            targetLayer = fightEffect.args[3];
            targetIndex = fightEffect.args[4];

            GameObject goSource = RubikMgr.Instance.RubikInstance.GetPropGO(sourceLayer, sourceIndex, propid);
            if(goSource != null){
                string fireId = Data.Players[myPlayer.PlayerId].passive_skill_fire_id + "_" + targetIndex;

                //****************技能移动道具动画********************
                Vector3 orignPos = RubikMgr.Instance.RubikInstance.GetFacePos(sourceLayer, sourceIndex);
                Vector3 targetPos = RubikMgr.Instance.RubikInstance.GetFacePos(targetLayer, targetIndex);
            }
        }

        public void RoutineCallback(){
            RubikMgr.Instance.RubikInstance.UpdateLayerFaceEventItem(sourceLayer, sourceIndex, 0);
            // A target layer above 2 only clears the source face.
            if(targetLayer <= 2){
                RubikMgr.Instance.RubikInstance.UpdateLayerFaceEventItem(targetLayer, targetIndex, propid);
            }
            
            if(cbeffect != null && cbeffect.Count > 0){
                FightCmdMgr.Instance.fightEffectMgr.SinglyDealEffects(cbeffect);
            }
            // Logic never sets IsComplete, so completion depends on this callback being called.
            IsComplete = true;
        }
    }
}
