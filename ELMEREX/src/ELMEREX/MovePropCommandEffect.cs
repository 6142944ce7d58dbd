/*
 * Moves an event prop from one cube face to another as a projectile, then runs nested effects.
 * ParseData requires the batch to start with MoveProp and end with Apply. It finds where the first
 * MoveProp…Apply group closes by counting nesting, then lifts every later group out of eData into
 * separate lists. Those lists are sent to the effect manager after Exec has run. Exec hides the
 * source prop and flies a copy along a fire script picked from the player's skin or tower.
 * RoutineCallback, passed as that script's callback or called directly when there is nothing to
 * fly, places the prop and forwards the rest of eData.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
namespace ELMEREX
{
	/// <summary>
	/// 移动道具 type = 21
	/// </summary>
    public class MovePropCommandEffect : CommandEffectBase
    {
        /// <summary>
        /// Source and target layer and face, plus the prop id, taken from args and kept for
        /// RoutineCallback, which may run after Exec returns.
        /// </summary>
        int sourceLayer;
        int sourceIndex;
        int propid;
        int targetLayer;
        int targetIndex;

        List<List<protobuf.pbFightEffect>> others = new List<List<protobuf.pbFightEffect>>();
        public MovePropCommandEffect(CommandEffType type) : base(type)
        {
            
        }		

        public override void ParseData()
        {
            //第一个必须是移动道具
            if (eData[0].type.Value != (int)CommandEffType.MoveProp || eData[eData.Count - 1].type.Value != (int)CommandEffType.Apply)
            {
                isFinish = true;
                return;
            }
            //提取出来的子技能命令
            List<List<protobuf.pbFightEffect>> tmps = new List<List<protobuf.pbFightEffect>>();
            if(eData.Count > 1)
            {
                // appliCount tracks nesting depth. The leading MoveProp opens it at 1, each inner
                // MoveProp adds one and each Apply closes one. For the types [Move, X, Move,
                // Apply, Apply, Move, Y, Apply], the depth reaches 0 at index 4, so newCount is 5.
                int appliCount = 1;
                List<protobuf.pbFightEffect> target = new List<protobuf.pbFightEffect>();
                // Stays at eData.Count when the group never closes, so no later groups are split
                // off.
                int newCount = eData.Count;
                for(int i = 1;i < eData.Count;++i)
                {
                    if(eData[i].type.Value == (int)CommandEffType.Apply)
                    {
                        appliCount -= 1;
                        if(appliCount == 0)
                        {
                            newCount = i+1;
                            break;
                        }
                    }
                    if(eData[i].type.Value == (int)CommandEffType.MoveProp)
                    {
                        appliCount += 1;
                    }
                }
                appliCount = 0;

                // From newCount on, each MoveProp…Apply group is removed from eData and collected
                // into target, while effects outside any group stay in place. i advances only on
                // kept items, because RemoveAt shifts the next effect into slot i. In the example,
                // indexes 5–7 become one list and eData keeps the first five effects.
                for(int i = newCount; i < eData.Count; )
                {
                    if(eData[i].type.Value == (int)CommandEffType.MoveProp)
                    {
                        appliCount += 1;
                        target.Add(eData[i]);
                        eData.RemoveAt(i);                        
                    }
                    else if(eData[i].type.Value == (int)CommandEffType.Apply)
                    {
                        appliCount -= 1;                      
                        target.Add(eData[i]);
                        eData.RemoveAt(i);

                        if (appliCount == 0)
                        {                            
                            tmps.Add(target);
                            target = new List<protobuf.pbFightEffect>();
                        }
                    }
                    else if(appliCount > 0)
                    {
                        target.Add(eData[i]);
                        eData.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                    
                }
            }
            // The head MoveProp runs first, then each extracted group is sent to the effect
            // manager with the same source.
            protobuf.pbFightEffect data = eData[0];
            Exec(data);
            //设置子命令数据
            for(int i = 0; i < tmps.Count; ++i)
            {
                CommandEffectMgr.Instance.DirectExecEffect(tmps[i], eSource);
            }
        }
        
        public override void Exec(protobuf.pbFightEffect data)
        {
            sourceLayer = data.args[0];
            sourceIndex = data.args[1];
            propid = data.args[2];
            targetLayer = data.args[3];
            if (data.args.Count > 4)
            {
                targetIndex = data.args[4];
            }
            else
            {
                targetIndex = 8;//当参数小于5时 为14 15 16 默认中心点
            }
            GameObject go = RubikMgr.Instance.RubikInstance.GetPropGO(sourceLayer, sourceIndex, propid);
            // With no prop object at the source, the flight is skipped and RoutineCallback still
            // clears the source and places the prop.
            if(go == null)
            {
                RoutineCallback();
                isFinish = true;
                return;
            }

            // The flight uses a copy, and the original is only deactivated. RoutineCallback later
            // clears the source face's event item.
            GameObject tmpGo = GameObject.Instantiate(go);
            go.SetActive(false);
            
            tmpGo.transform.position = go.transform.position;
            tmpGo.transform.rotation = go.transform.rotation;
            go = tmpGo;
            if(go != null)
            {
                Player player = BattleManager.Instance.CurrentBattle.GetPlayer(data.user_id.Value);
                string skillWay = null;
                // Passive and walk sources take the fire id from the player's skin config, and
                // active skills take it from the tower config. The target index is appended, so id
                // "A" with target 3 gives "A_3".
                if (eSource == EffectSource.PassiveSkill || eSource == EffectSource.Walk)
                {
                    string pasNum = Data.Player_skins[PresenterMgr.Instance.GetPresenter<PrefabPresent>(PlayMode.Prefab).HeroSkin[player.PlayerId]].passive_skill_fire_id;
                    skillWay = pasNum + "_" + targetIndex;
                }
                else if (eSource == EffectSource.ActiveSkill)
                {
                    string activeNum = Data.Towers[player.TowerId].active_skill_fire_id;
                    skillWay = activeNum + "_" + targetIndex;
                }
                if (!string.IsNullOrEmpty(skillWay))
                {
                    Vector3 startPos = RubikMgr.Instance.RubikInstance.GetLayer(sourceLayer).GetFace(sourceIndex).CenterPos;
                    Vector3 endPos = Vector3.zero;
                    // A centre target aims at the layer's centre cube instead of at a face.
                    if (targetIndex != (int)GameFaceId.GFId_Center)
                    {
                        endPos = RubikMgr.Instance.RubikInstance.GetLayer(targetLayer).GetFace(targetIndex).CenterPos;
                    }
                    else
                    {
                        endPos = RubikMgr.Instance.RubikInstance.GetLayer(targetLayer).CenterCube.CenterPos;
                    }
                    Vector3 fromFaceAxis = RubikMgr.Instance.RubikInstance.GetLayer(sourceLayer).Axis;
                    Vector3 toFaceAxis = RubikMgr.Instance.RubikInstance.GetLayer(targetLayer).Axis;
                    RubikUtils.RotateGameobject(go, fromFaceAxis, toFaceAxis);

                    // RoutineCallback is handed to the fire script as its callback.
                    FireBase fireBase = RubikUtils.CreateFireScript(skillWay, sourceLayer, targetLayer, endPos, go.transform, RoutineCallback);

                    List<SkillTarget> targets = new List<SkillTarget>();
                    targets.Add(new SkillTarget(player.Model, "attack", new object[] { fireBase,go }, "firebase"));
                    skillWay = null;
                    // The one hard-coded player id adds a Bézier "fish" target from the model to
                    // the target face and plays GSID__NJLY. Every other player plays
                    // GSID_EventMove with the single target.
                    if(player.PlayerId == 300701)
                    {
                        startPos = player.Model.transform.position;
                        endPos = RubikMgr.Instance.RubikInstance.GetFacePos(targetLayer, targetIndex);
                        fireBase = new FireBzierLine();
                        fireBase.FirePos = startPos;
                        fireBase.ResetParams();
                        targets.Add(new SkillTarget(player.Model, "attack", new object[] { fireBase,go }, "fish"));
                        SkillManager.Instance.AddSkill((int)GameSkillId.GSID__NJLY, player.Model, targets.ToArray(), null, player);
                    }else
                    {
                        SkillManager.Instance.AddSkill((int)GameSkillId.GSID_EventMove, player.Model, targets.ToArray(), null, player);
                    }
                }
                else
                {
                    // Any other source has no fire id, so the copy is destroyed and the prop is
                    // placed without a flight.
                    GameObject.Destroy(go);
                    RoutineCallback();
                }
                
            }else
            {
                RubikMgr.Instance.RubikInstance.UpdateLayerFaceEventItem(sourceLayer, sourceIndex, 0);
                isFinish = true;
                SyncOtherEffect();
            }
           
        }

        //路线动画执行完之后去回调
        public void RoutineCallback()
        {
            // The source face is cleared first by writing 0 as its event item.
            RubikMgr.Instance.RubikInstance.UpdateLayerFaceEventItem(sourceLayer, sourceIndex, 0);
            FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>(PlayMode.Fight);
            FightModel fightModel = fightPresent.GetModel();
            int? clear_event_prop = fightModel.RubikCube.rule.event_prop_back_clear;
            // The prop is written to the target unless event_prop_back_clear is 1 and the target
            // layer is above 2. With rule 1 and target layer 4, nothing is written. With target
            // layer 2, or with the rule unset, the prop lands.
            if(clear_event_prop.GetValueOrDefault()!=1 || !clear_event_prop.HasValue || targetLayer <= 2)
            {
                // The centre index has no face slot, so a centre target is never written.
                if(targetIndex!= (int)GameFaceId.GFId_Center)
                {
                    RubikMgr.Instance.RubikInstance.UpdateLayerFaceEventItem(targetLayer, targetIndex, propid);
                }
            }
            isFinish = true;
            SyncOtherEffect();
        }


        private void SyncOtherEffect()
        {
            // Drops a leading MoveProp, then splits the remaining effects with ParseSkillRange.
            // Whatever stays in eData goes to the effect manager, and the returned groups go
            // through ExecGroupSkill, both with this command's source.
            if(eData.Count > 0)
            {
                if (eData[0].type.Value == (int)CommandEffType.MoveProp)
                {
                    eData.RemoveAt(0);
                }
                if (eData.Count > 0)
                {
                    List<List<protobuf.pbFightEffect>> pList =  this.ParseSkillRange(eData);
                    if(eData.Count > 0)
                        CommandEffectMgr.Instance.DirectExecEffect(eData, eSource);
                    this.ExecGroupSkill(pList, eSource);
                }
            }
        }
    }//end class
}
