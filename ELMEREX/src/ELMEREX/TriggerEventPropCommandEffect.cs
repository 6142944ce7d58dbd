/*
 * Plays the triggering of an event prop on a Rubik face, for a batch of fight effects whose head
 * is an EVENT_PROP entry. ParseData splits the batch into parts. The head and everything up to its
 * matching END_GROUP_SKILL become the trigger's own effects, and one nested group inside that
 * range is kept apart. Complete groups after the range are cut out, and the rest stays in eData. A
 * prop without a trigger skill runs all parts at once. A prop with one builds skill targets and
 * queues that skill, and its callback, RoutineCallback, clears the face's event item and runs the
 * held parts.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using protobuf;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class TriggerEventPropCommandEffect : CommandEffectBase
    {
        #region 属性
        /// <summary>
        /// Last effect passed to Exec; PlayAnimation reads the prop id from its args[0].
        /// </summary>
        private pbFightEffect figtEff;
        /// <summary>
        /// Effect object returned by face.PlayerEffect in Exec.
        /// </summary>
        private GameObject effect;
        /// <summary>
        /// Face holding the event item, set by Exec from the receiver and again by ParseData from
        /// the triggering player.
        /// </summary>
        private Face face;
        /// <summary>
        /// Animator and animation name recorded by PlayAnimation.
        /// </summary>
        private Animator objAni;
        private string animationName;
        /// <summary>
        /// Prop id taken from first.args[0] in ParseData.
        /// </summary>
        private int propId;

        /// <summary>
        /// Square id and face id of the triggering player, kept so RoutineCallback can reset that
        /// face's event item to 0 once the skill reports back.
        /// </summary>
        private int targetLayer;
        private int targetIndex;
        /// <summary>
        /// The prop's own effects, cloned from eData[0..groupSkillRange); the EVENT_PROP head stays
        /// at index 0 until just before direct execution.
        /// </summary>
        private List<pbFightEffect> curTriggerFightEff;
        /// <summary>
        /// Nested group cut out of the prop's range, from the first nested BEGIN_GROUP_SKILL to the
        /// last nested END before the closing one; it runs after the trigger's own effects.
        /// </summary>
        private List<pbFightEffect> otherTriggerFightEff;

        /// <summary>
        /// Deep copy of the EVENT_PROP head, so cutting eData later cannot change it.
        /// </summary>
        private pbFightEffect first;
        #endregion

        public TriggerEventPropCommandEffect(CommandEffType type) : base(type)
        {
        }

        public override void ParseData()
        {
            // An empty batch, or one not led by EVENT_PROP, finishes without doing anything.
            if (eData.Count == 0 || eData[0].type != (int) EventType.EVENT_PROP)
            {
                isFinish = true;
                return;
            }

            // Complete BEGIN…END groups found after the prop's range; they leave eData and run
            // last.
            List<List<pbFightEffect>> groupSkill = new List<List<pbFightEffect>>();
            // If no END closes the prop's range, the range covers the whole batch.
            int groupSkillRange = eData.Count;

            int beiginGsIndex = 0;
            int groupEndIndex = 0;
            int endGsIndex = 0;

            // tmp counts open scopes and starts at 1 for the EVENT_PROP head. The END that brings
            // it to 0 closes the range: groupSkillRange becomes that index plus one, and
            // endGsIndex becomes the last END seen before it. beiginGsIndex records only the first
            // nested BEGIN. For example, types [EP, X, BEGIN, Y, END, Z, END, BEGIN, W, END, Q]
            // give beiginGsIndex 2, endGsIndex 4 and groupSkillRange 7.
            if (eData.Count > 1)
            {
                int tmp = 1;
                List<pbFightEffect> newEffect = new List<pbFightEffect>();
                for (int i = 1; i < eData.Count; i++)
                {
                    if (eData[i].type.Value == (int) EventType.END_GROUP_SKILL)
                    {
                        tmp--;
                        endGsIndex = i;
                        if (tmp == 0)
                        {
                            endGsIndex = groupEndIndex;
                            groupSkillRange =  i + 1;
                            break;
                        }
                        else
                        {
                            groupEndIndex = i;
                        }
                    }

                    if (eData[i].type.Value == (int) EventType.BEGIN_GROUP_SKILL)
                    {
                        tmp++;
                        if (beiginGsIndex == 0)
                        {
                            beiginGsIndex = i;
                        }
                    }
                }

                // From the end of the range, each complete group, with nesting counted in tmp, is
                // moved out of eData into groupSkill. Removing shifts the next entry into the same
                // index, so index only advances past kept entries. In the example, [BEGIN, W, END]
                // moves, and eData becomes [EP, X, BEGIN, Y, END, Z, END, Q].
                tmp = 0;
                int index = groupSkillRange;
                while (index < eData.Count)
                {
                    if (eData[index].type.Value == (int) EventType.BEGIN_GROUP_SKILL)
                    {
                        tmp++;
                        newEffect.Add(eData[index]);
                        eData.RemoveAt(index);
                    }
                    else if (eData[index].type.Value == (int) EventType.END_GROUP_SKILL)
                    {
                        tmp--;
                        newEffect.Add(eData[index]);
                        eData.RemoveAt(index);
                        if (tmp == 0)
                        {
                            groupSkill.Add(newEffect);
                            newEffect = new List<pbFightEffect>();
                        }
                    }
                    else if (tmp > 0)
                    {
                        newEffect.Add(eData[index]);
                        eData.RemoveAt(index);
                    }
                    else
                    {
                        index++;
                    }
                }
            }

            first = ProtoBuf.Serializer.DeepClone(eData[0]);
            // The prop's configuration is keyed by args[0] of the head.
            config_event_prop target = Data.Event_props[eData[0].args[0]];

            BattleBase battle = BattleManager.Instance.CurrentBattle;
            if (groupSkillRange <= eData.Count)
            {
                // In the example the clone is [EP, X, BEGIN, Y, END, Z, END]. Entries 2..4 move to
                // otherTriggerFightEff, which leaves [EP, X, Z, END], and eData keeps only [Q].
                curTriggerFightEff = ProtoBuf.Serializer.DeepClone(eData.GetRange(0, groupSkillRange));

                // This holds only when a nested group was found; without one both indices are 0.
                if (beiginGsIndex < endGsIndex)
                {
                    otherTriggerFightEff = new List<pbFightEffect>();
                    otherTriggerFightEff.AddRange(curTriggerFightEff.GetRange(beiginGsIndex,
                        endGsIndex - beiginGsIndex + 1));
                    curTriggerFightEff.RemoveRange(beiginGsIndex, endGsIndex - beiginGsIndex + 1);
                }


                eData.RemoveRange(0, groupSkillRange);
            }

            // Exec checks that the face still holds this prop and plays the hit effect. For a prop
            // with no trigger skill it also plays the item's animation.
            Exec(first);
            // With no trigger skill, nothing waits on a skill callback. The closing END and
            // everything after it are cut from the trigger's list, and all parts run now.
            if (target.trigger_skill_id == 0)
            {
                for (int i = curTriggerFightEff.Count - 1; i >= 0; i--)
                {
                    if (curTriggerFightEff[i].type == (int) EventType.END_GROUP_SKILL)
                    {
                        curTriggerFightEff.RemoveRange(i, curTriggerFightEff.Count - i);
                        break;
                    }
                }

                if (eData.Count > 0)
                {
                    // ParseSkillRange receives eData itself, so the count is read again afterwards
                    // and only what is still in the list runs directly. The returned skill groups
                    // then run as passive skills.
                    List<List<pbFightEffect>> passSkillFData = ParseSkillRange(eData);
                    if (eData.Count > 0)
                    {
                        CommandEffectMgr.Instance.DirectExecEffect(eData, eSource);
                    }

                    ExecGroupSkill(passSkillFData, EffectSource.PassiveSkill);
                }

                if (curTriggerFightEff != null && curTriggerFightEff.Count > 0)
                {
                    List<List<pbFightEffect>> triggerSkillFData = ParseSkillRange(curTriggerFightEff);
                    if (curTriggerFightEff != null && curTriggerFightEff.Count > 0)
                    {
                        // The reward handler gets the list while the EVENT_PROP head is still at
                        // index 0. The head is then removed, because Exec already handled it, and
                        // the rest runs with the TriggerEventProp source.
                        RewardHandler reward = battle.RHandler.Get();

                        reward.Init(curTriggerFightEff, SourceType.TriggerEventProp);
                    }

                    curTriggerFightEff.RemoveAt(0);
                    CommandEffectMgr.Instance.DirectExecEffect(curTriggerFightEff, EffectSource.TriggerEventProp);
                    ExecGroupSkill(triggerSkillFData, EffectSource.PassiveSkill);
                }

                if (otherTriggerFightEff != null && otherTriggerFightEff.Count > 0)
                {
                    CommandEffectMgr.Instance.DirectExecEffect(otherTriggerFightEff, eSource);
                }

                // Groups from after the prop's range run last, after the trigger's own effects and
                // the nested group.
                for (int i = 0; i < groupSkill.Count; i++)
                {
                    CommandEffectMgr.Instance.DirectExecEffect(groupSkill[i], eSource);
                }

                isFinish = true;
                return;
            }


            // With a trigger skill, only the last END_GROUP_SKILL is removed, not everything from
            // it onward.
            for (int i = curTriggerFightEff.Count - 1; i >= 0; i--)
            {
                if (curTriggerFightEff[i].type == (int) EventType.END_GROUP_SKILL)
                {
                    curTriggerFightEff.RemoveAt(i);
                    break;
                }
            }

            // Collects skill targets from the trigger's effects: the cubes moved by ROTATION or
            // ROW_MOVE, and, for HURT_PROP, the UI slot of the affected prop or energy bar.
            List<SkillTarget> targets = new List<SkillTarget>();
            for (int i = 0; i < curTriggerFightEff.Count; i++)
            {
                pbFightEffect eff = curTriggerFightEff[i];

                if (eff.type.Value == (int) EventType.ROTATION || eff.type.Value == (int) EventType.ROW_MOVE)
                {
                    // The cube is found by face args[0] and position args[1], and args[0] is
                    // stored as the target's parameter.
                    Cube cube = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(eff.args[0], eff.args[1]);
                    SkillTarget t = CommandUtils.TargetCheck(targets, cube.CurrShowGO, "effect", null, null);
                    t.param.Add(eff.args[0]);
                }

                if (eff.type.Value == (int) EventType.HURT_PROP)
                {
                    PropType type = (PropType) eff.args[0];

                    // Observers get no HURT_PROP targets.
                    if (battle.Type == BattleType.Observer)
                        continue;

                    FightView view =
                        PresenterMgr.Instance.GetPresenter<FightPresent>("fight").GetView("fight") as FightView;

                    if (view != null)
                    {
                        SkillTarget skillTarget = null;
                        // The inherited player field is overwritten with the HURT_PROP target.
                        player = BattleManager.Instance.CurrentBattle.GetPlayer((int) eff.target_id);


                        // For the local player, attack, shield, heal and rotation props use the
                        // slot in the fight view's item bar whose ID equals args[0], and energy
                        // uses the skill progress bar. Each match is registered twice on the same
                        // object: once as a "player" target carrying the player, and once as a
                        // "ui" target.
                        if (player == BattleManager.Instance.CurrentBattle.LocalPlayer)
                        {
                            if (type == PropType.Attack || type == PropType.Sheild || type == PropType.Heal ||
                                type == PropType.Rotation)
                            {
                                for (int j = 0; j < view.FRoot.Items.Length; j++)
                                {
                                    if (view.FRoot.Items[j].ID == eff.args[0])
                                    {
                                        skillTarget = CommandUtils.TargetCheck(targets, view.FRoot.Items[j].gameObject,
                                            "effect", new object[] {player}, "player");
                                        skillTarget = CommandUtils.TargetCheck(targets, view.FRoot.Items[j].gameObject,
                                            "effect", null, "ui");
                                        break;
                                    }
                                }
                            }

                            if (type == PropType.Energy)
                            {
                                skillTarget = CommandUtils.TargetCheck(targets, view.FRoot.SkillProgress.gameObject,
                                    "effect", new object[] {player}, "player");
                                skillTarget = CommandUtils.TargetCheck(targets, view.FRoot.SkillProgress.gameObject,
                                    "effect", null, "ui");
                            }
                        }
                        else
                        {
                            // For other players the slots live in their PlayerItem, and an item
                            // object matches when its name parses to an integer equal to args[0].
                            PlayerItem playerItem = view.GetPlayerItem(player.NetViewId);
                            int tmp = 0;

                            if (type == PropType.Attack || type == PropType.Sheild || type == PropType.Heal ||
                                type == PropType.Rotation)
                            {
                                for (int j = 0; j < playerItem.Items.Length; j++)
                                {
                                    if (int.TryParse(playerItem.Items[j].name, out tmp) && tmp == eff.args[0])
                                    {
                                        skillTarget = CommandUtils.TargetCheck(targets, playerItem.Items[j].gameObject,
                                            "effect", new object[] {player}, "player");
                                        skillTarget = CommandUtils.TargetCheck(targets, playerItem.Items[j].gameObject,
                                            "effect", null, "ui");
                                        break;
                                    }
                                }
                            }

                            if (type == PropType.Energy)
                            {
                                skillTarget = CommandUtils.TargetCheck(targets, playerItem.Energy.gameObject, "effect",
                                    new object[] {player}, "player");
                                skillTarget = CommandUtils.TargetCheck(targets, playerItem.Energy.gameObject, "effect", null,
                                    "ui");
                            }
                        }
                    }
                }
            }

            // The triggering player is the target of the EVENT_PROP head. Its square and face
            // locate the event object the skill starts from.
            Player triggerPlayer = BattleManager.Instance.CurrentBattle.GetPlayer((int) first.target_id);
            Layer layer = RubikMgr.Instance.RubikInstance.GetLayer(triggerPlayer.RoleData.square_id.Value);
            targetLayer = triggerPlayer.RoleData.square_id.Value;
            face = layer.GetFace(triggerPlayer.FaceId);
            targetIndex = triggerPlayer.FaceId;

            GameObject obj = face.GetEventGO(first.args[0]);
            propId = first.args[0];

            // The effect name is read through first.args[0], which names the same config entry as
            // target, because first is a copy of eData[0].
            string effect = Data.Event_props[first.args[0]].trigger_effect;

            if (!string.IsNullOrEmpty(target.trigger_effect))
            {
                face.PlayerEffect(effect);
            }
            
            // Bomb props split by viewer. For the local player outside observer mode, the event
            // object is swapped for a clone at the same position and rotation, and the original is
            // hidden. A fire script with a fixed id is created from the clone toward the skill
            // button, added as a "firebase" target, and the skill is queued. For anyone else the
            // object is hidden and RoutineCallback runs at once, so no skill plays.
            if (target.id == (int)EventPropId.BoomEffect || target.id == (int)EventPropId.BombEff2)
            {
                if (obj != null)
                {
                    if (triggerPlayer.IsLocal && BattleManager.battleType != BattleType.Observer)
                    {
                        GameObject creatObj = GameObject.Instantiate(obj);
                        obj.SetActive(false);
                        creatObj.transform.position = obj.transform.position;
                        creatObj.transform.rotation = obj.transform.rotation;
                        obj = creatObj;
                        
                        if (obj != null)
                        {
                            string fireId = "3_0_6";

                            if (!string.IsNullOrEmpty(fireId))
                            {
                                FightPresent FPresenter =
                                    PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                                Vector3 endPos = (FPresenter.GetView("fight") as FightView).FRoot
                                    .SkillBt.transform.position;
                                FireBase fire = RubikUtils.CreateFireScript(fireId, 0, 2, endPos, obj.transform, null);

                                targets.Add(new SkillTarget(obj, "attack", new object[] {fire, obj}, "firebase"));
                            }
                        }

                        // RoutineCallback runs when the skill reports back; an empty target list
                        // is passed as null.
                        ProcesserCallBack callback = new ProcesserCallBack(1, RoutineCallback);

                        if (targets.Count > 0)
                        {
                            SkillManager.Instance.AddSkill(target.trigger_skill_id, obj, targets.ToArray(),
                                new ProcesserCallBack[] {callback},
                                triggerPlayer, triggerPlayer);
                        }
                        else
                        {
                            SkillManager.Instance.AddSkill(target.trigger_skill_id, obj, null,
                                new ProcesserCallBack[] {callback},
                                triggerPlayer, triggerPlayer);
                        }
                    }
                    else
                    {
                        if (obj != null)
                        {
                            obj.SetActive(false);
                        }
                        RoutineCallback(null);
                    }
                }
                else
                {
                    ProcesserCallBack callback = new ProcesserCallBack(1, RoutineCallback);

                    if (targets.Count > 0)
                    {
                        SkillManager.Instance.AddSkill(target.trigger_skill_id, obj, targets.ToArray(),
                            new ProcesserCallBack[] {callback},
                            triggerPlayer, triggerPlayer);
                    }
                    else
                    {
                        SkillManager.Instance.AddSkill(target.trigger_skill_id, obj, null,
                            new ProcesserCallBack[] {callback},
                            triggerPlayer, triggerPlayer);
                    }
                }
            }
            else
            {
                ProcesserCallBack callback = new ProcesserCallBack(1, RoutineCallback);

                if (targets.Count > 0)
                {
                    SkillManager.Instance.AddSkill(target.trigger_skill_id, obj, targets.ToArray(),
                        new ProcesserCallBack[] {callback},
                        triggerPlayer, triggerPlayer);
                }
                else
                {
                    SkillManager.Instance.AddSkill(target.trigger_skill_id, obj, null,
                        new ProcesserCallBack[] {callback},
                        triggerPlayer, triggerPlayer);
                }
            }

            // Groups from after the range run here, without waiting for the trigger skill's
            // callback.
            for (int i = 0; i < groupSkill.Count; i++)
            {
                CommandEffectMgr.Instance.DirectExecEffect(groupSkill[i], eSource);
            }
        }

        /// <summary>
        /// Completion step for a prop with a trigger skill. It clears the event item on the saved
        /// layer and face, then runs the rest of eData, then the trigger's own effects, then the
        /// nested group, and finally marks the effect finished. The groups from after the range
        /// were already run by ParseData.
        /// </summary>
        public void RoutineCallback(object o)
        {
            RubikMgr.Instance.RubikInstance.UpdateLayerFaceEventItem(targetLayer, targetIndex, 0);
            if (eData.Count > 0)
            {
                List<List<pbFightEffect>> passSkillFData = ParseSkillRange(eData);
                if (eData.Count > 0)
                {
                    CommandEffectMgr.Instance.DirectExecEffect(eData, eSource);
                }

                ExecGroupSkill(passSkillFData, EffectSource.PassiveSkill);
            }

            if (curTriggerFightEff != null && curTriggerFightEff.Count > 0)
            {
                List<List<pbFightEffect>> triggerSkillFData = ParseSkillRange(curTriggerFightEff);
                if (curTriggerFightEff != null && curTriggerFightEff.Count > 0)
                {
                    BattleBase battle = BattleManager.Instance.CurrentBattle;
                    RewardHandler reward = battle.RHandler.Get();
                    List<pbFightEffect> eData = new List<pbFightEffect>(curTriggerFightEff);
                    eData.Insert(0, first);
                    reward.Init(curTriggerFightEff, SourceType.TriggerEventProp);
                }
                curTriggerFightEff.RemoveAt(0);
                CommandEffectMgr.Instance.DirectExecEffect(curTriggerFightEff, EffectSource.TriggerEventProp);
                ExecGroupSkill(triggerSkillFData, EffectSource.PassiveSkill);
            }

            if (otherTriggerFightEff != null && otherTriggerFightEff.Count > 0)
            {
                CommandEffectMgr.Instance.DirectExecEffect(otherTriggerFightEff, eSource);
            }

            isFinish = true;
        }


        /// <summary>
        /// Handles the EVENT_PROP entry itself. The player field comes from user_id, and the face
        /// comes from the receiver's square and face id.
        /// </summary>
        public override void Exec(pbFightEffect data)
        {
            figtEff = data;
            player = BattleManager.Instance.CurrentBattle.GetPlayer((int) data.user_id);
            Player receiver = BattleManager.Instance.CurrentBattle.GetPlayer((int) data.target_id);
            Layer layer = RubikMgr.Instance.RubikInstance.GetLayer(receiver.RoleData.square_id.Value);
            face = layer.GetFace(receiver.FaceId);

            // If the face no longer holds the prop named in args[0], the effect finishes without
            // playing an effect or a sound.
            if (face.EventItemId != data.args[0])
            {
                string str = string.Empty;
                FightModel udata = PresenterMgr.Instance.GetPresenter<FightPresent>("fight").GetModel();
                str += "ID:" + udata.FightID;
                if (player != null)
                {
                    str += "触发者是：" + player.RoleData.nickname;
                }

                if (receiver != null)
                {
                    str += "受击者是：" + receiver.RoleData.nickname;
                }

                str += "该事件的类型是：" + eSource.ToString();


                str += "广播序号：" + udata.RubikCube.seq.GetValueOrDefault() + "回合数：" + udata.RubikCube.round.GetValueOrDefault();


                isFinish = true;
                return;
            }

            config_event_prop target = Data.Event_props[data.args[0]];

            //播受击特效
            string effectName = Data.Event_props[data.args[0]].trigger_effect;

            if (!string.IsNullOrEmpty(target.trigger_effect))
            {
                effect = face.PlayerEffect(effectName);
            }


            // Without a trigger skill, the item's own animation plays through
            // TriggerEventItem(false); with no animation set, TriggerEventItem(true) is called
            // instead. The effect is then finished. With a skill, finishing is left to the skill
            // path in ParseData.
            if (target.trigger_skill_id == 0)
            {
                if (!string.IsNullOrEmpty(target.trigger_animate))
                {
                    face.GetEventGO(data.args[0]).GetComponentInChildren<Animator>().Play(target.trigger_animate);
                    face.TriggerEventItem(false);
                }
                else
                {
                    face.TriggerEventItem(true);
                }

                isFinish = true;
            }

            //播放触发事件得到的音效
            SoundMgr.Instance.PlaySoundEffect(Data.Event_props[data.args[0]].sound_id);


            //新手引导
            if (eSource == EffectSource.Walk &&
                BattleManager.Instance.CurrentBattle.GetType() == typeof(PveBattle))
            {
                // The GetPropItem tutorial trigger fires only for a walk step in a battle whose
                // exact type is PveBattle, since the GetType comparison does not match subclasses.
                TriggerMgr.Instance.TryTriggerByEvent(TriggerEventType.GetPropItem);
            }
        }

        /// <summary>
        /// Plays the trigger_animate of the prop in figtEff on the Animator under
        /// face.GetEventGO(0) and records the animator and name. With no animation set, it calls
        /// TriggerEventItem(true) and finishes.
        /// </summary>
        void PlayAnimation()
        {
            config_event_prop propTable = Data.Event_props[figtEff.args[0]];
            if (!string.IsNullOrEmpty(propTable.trigger_animate))
            {
                animationName = propTable.trigger_animate;
                objAni = face.GetEventGO(0).GetComponentInChildren<Animator>();
                objAni.Play(propTable.trigger_animate);
            }
            else
            {
                face.TriggerEventItem(true);
                isFinish = true;
            }
        }

        public override void UpdateLogic(float delta)
        {
            base.UpdateLogic(delta);
        }
    }
}
