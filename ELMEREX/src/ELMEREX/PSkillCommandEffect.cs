/*
 * Plays a passive skill that the fight stream reports as a block framed by a PassiveSkillTrigger
 * head and a PassiveSkillTriggerEnd marker. ParseData strips both markers and walks the inner
 * effects to collect visual targets: the shown object of a cube for cube refresh or repair, and a
 * UI slot or energy bar for an attribute change. It then starts the skill's routine through
 * SkillManager on those targets, using the caster's model when none were found. PlaySyncEffect
 * applies the inner effects and finishes the command. Depending on the skill's sync setting, it
 * runs right away or from the skill's OnSkillEnd callback.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ELMEREX
{
    public class PSkillCommandEffect : CommandEffectBase
    {
        /// <summary>
        /// Holds a protobuf deep copy of the inner effects. It is filled only when a
        /// PSkillBattleResult effect is present, and PlaySyncEffect hands it to a RewardHandler
        /// before the live eData list is executed.
        /// </summary>
        List<protobuf.pbFightEffect> tempFightEff;
        public PSkillCommandEffect(CommandEffType type) : base(type)
        {
        }

        /// <summary>
        /// Needs at least two effects, with the trigger head first and the end marker last;
        /// anything else finishes the command with nothing played. The head's args[0] is the
        /// passive skill id used to look up Data.PassiveSkills.
        /// </summary>
        public override void ParseData()
        {
            if (eData.Count < 2 || eData[0].type != (int)CommandEffType.PassiveSkillTrigger || eData[eData.Count - 1].type != (int)CommandEffType.PassiveSkillTriggerEnd)
            {
                isFinish = true;
                return;
            }
            var headEff = eData[0];
            // headEff is read first, then both markers are dropped, so eData keeps only the inner
            // effects that PlaySyncEffect later runs; a block of 5 leaves 3.
            eData.RemoveAt(0);
            eData.RemoveAt(eData.Count - 1);
            int pId = headEff.args[0];
            List<SkillTarget> targets = new List<SkillTarget>();
            bool bSyncSkill = false;
            for (int i = 0; i < eData.Count; i++)
            {
                var effectObj = eData[i];
                // The flag latches on the first PSkillBattleResult, and one such effect anywhere
                // in the block is enough for the whole list to be cloned.
                if (!bSyncSkill)
                {
                    if (effectObj.type == (int)CommandEffType.PSkillBattleResult)
                    {
                        bSyncSkill = true;
                    }
                }
                // args[0] and args[1] pick the cube through GetCubeByFaceIndex. Its currently
                // shown object is registered as an "effect" target, and args[0] is appended to
                // that target's param list.
                if (effectObj.type == (int)CommandEffType.RefreshCube ||
                    effectObj.type == (int)CommandEffType.RepairCube)
                {
                    UnityEngine.GameObject cubeObj = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(effectObj.args[0], effectObj.args[1]).CurrShowGO;
                    SkillTarget target = ActiveSkillEffect.TargetCheck(targets, cubeObj, "effect");
                    target.param.Add(effectObj.args[0]);
                }
                // args[0] is both the PropType and the value compared against item IDs. target_id
                // picks the player whose display changes, and observer battles read the
                // "observerfight" view while other battles read the "fight" view below.
                if (effectObj.type == (int)CommandEffType.AttributeChanged)
                {
                    PropType type = (PropType)effectObj.args[0];
                    BattleBase battle = BattleManager.Instance.CurrentBattle;
                    if (battle.Type == BattleType.Observer)
                    {
                        ObserverFightView EView = PresenterMgr.Instance.GetPresenter<FightPresent>("observerfight").GetView("observerfight") as ObserverFightView;
                        if (EView != null)
                        {
                            SkillTarget target = null;
                            player = battle.GetPlayer(effectObj.target_id.Value);
                            // The local player's slots live on FRoot (Items and SkillProgress);
                            // any other player's slots are reached through GetPlayerItem with that
                            // player's NetViewId.
                            if (player == battle.LocalPlayer)
                            {
                                // Attack, Sheild, Heal and Rotation map to a matching item slot,
                                // and Energy maps to the energy bar; any other PropType adds no
                                // target.
                                if (type == PropType.Attack || type == PropType.Sheild || type == PropType.Heal || type == PropType.Rotation)
                                {
                                    for (int k = 0; k < EView.FRoot.Items.Length; k++)
                                    {
                                        if (EView.FRoot.Items[k].ID == effectObj.args[0])
                                        {

                                            // Each matched object is registered twice: once tagged
                                            // "player" with the player as its parameter, and once
                                            // tagged "ui".
                                            target = ActiveSkillEffect.TargetCheck(targets, EView.FRoot.Items[k].gameObject, "effect", new object[] { player }, "player");
                                            target = ActiveSkillEffect.TargetCheck(targets, EView.FRoot.Items[k].gameObject, "effect", null, "ui");
                                            break;
                                        }
                                    }
                                }
                                if (type == PropType.Energy)
                                {
                                    target = ActiveSkillEffect.TargetCheck(targets, EView.FRoot.SkillProgress.gameObject, "effect", new object[] { player }, "player");
                                    target = ActiveSkillEffect.TargetCheck(targets, EView.FRoot.SkillProgress.gameObject, "effect", null, "ui");
                                }
                            }
                            else
                            {
                                PlayerItem item = EView.GetPlayerItem(player.NetViewId);
                                int itemid = 0;
                                if (type == PropType.Attack || type == PropType.Sheild || type == PropType.Heal || type == PropType.Rotation)
                                {
                                    for (int k = 0; k < item.Items.Length; k++)
                                    {
                                        // Another player's slot carries its id as the GameObject
                                        // name, so the name is parsed; a name that is not a number
                                        // never matches.
                                        if (int.TryParse(item.Items[k].name, out itemid) && itemid == effectObj.args[0])
                                        {
                                            target = ActiveSkillEffect.TargetCheck(targets, item.Items[k].gameObject, "effect", new object[] { player }, "player");
                                            target = ActiveSkillEffect.TargetCheck(targets, item.Items[k].gameObject, "effect", null, "ui");
                                            break;
                                        }
                                    }
                                }
                                if (type == PropType.Energy)
                                {
                                    target = ActiveSkillEffect.TargetCheck(targets, item.Energy.gameObject, "effect", new object[] { player }, "player");
                                    target = ActiveSkillEffect.TargetCheck(targets, item.Energy.gameObject, "effect", null, "ui");
                                }
                            }
                        }
                    }
                    else
                    {
                        // Same lookups as the observer branch, made against the normal fight view.
                        FightView fightView = PresenterMgr.Instance.GetPresenter<FightPresent>("fight").GetView("fight") as FightView;
                        if (fightView != null)
                        {
                            SkillTarget target = null;
                            player = battle.GetPlayer(effectObj.target_id.Value);
                            if (player == battle.LocalPlayer)
                            {
                                if (type == PropType.Attack || type == PropType.Sheild || type == PropType.Heal || type == PropType.Rotation)
                                {
                                    for (int k = 0; k < fightView.FRoot.Items.Length; k++)
                                    {
                                        if (fightView.FRoot.Items[k].ID == effectObj.args[0])
                                        {

                                            target = ActiveSkillEffect.TargetCheck(targets, fightView.FRoot.Items[k].gameObject, "effect", new object[] { player }, "player");
                                            target = ActiveSkillEffect.TargetCheck(targets, fightView.FRoot.Items[k].gameObject, "effect", null, "ui");
                                            break;
                                        }
                                    }
                                }
                                if (type == PropType.Energy)
                                {
                                    target = ActiveSkillEffect.TargetCheck(targets, fightView.FRoot.SkillProgress.gameObject, "effect", new object[] { player }, "player");
                                    target = ActiveSkillEffect.TargetCheck(targets, fightView.FRoot.SkillProgress.gameObject, "effect", null, "ui");
                                }
                            }
                            else
                            {
                                PlayerItem item = fightView.GetPlayerItem(player.NetViewId);
                                int itemid = 0;
                                if (type == PropType.Attack || type == PropType.Sheild || type == PropType.Heal || type == PropType.Rotation)
                                {
                                    for (int k = 0; k < item.Items.Length; k++)
                                    {
                                        if (int.TryParse(item.Items[k].name, out itemid) && itemid == effectObj.args[0])
                                        {
                                            target = ActiveSkillEffect.TargetCheck(targets, item.Items[k].gameObject, "effect", new object[] { player }, "player");
                                            target = ActiveSkillEffect.TargetCheck(targets, item.Items[k].gameObject, "effect", null, "ui");
                                            break;
                                        }
                                    }
                                }
                                if (type == PropType.Energy)
                                {
                                    target = ActiveSkillEffect.TargetCheck(targets, item.Energy.gameObject, "effect", new object[] { player }, "player");
                                    target = ActiveSkillEffect.TargetCheck(targets, item.Energy.gameObject, "effect", null, "ui");
                                }
                            }
                        }
                    }
                    
                }
            }
            if(bSyncSkill)
            {
                // DeepClone gives a separate list with its own message objects, so the reward data
                // is independent of the eData list it was copied from.
                tempFightEff = ProtoBuf.Serializer.DeepClone<System.Collections.Generic.List<protobuf.pbFightEffect>>(eData);
            }
            // A routine_id above 0 means the skill has a routine to play; otherwise the effects
            // are applied at once with no animation.
            int groupId = Data.PassiveSkills[pId].routine_id;
            if (groupId > 0)
            {
                BattleBase battle = BattleManager.Instance.CurrentBattle;

                Player player = battle.GetPlayer(headEff.user_id.Value);
                // With no collected targets, the caster's own model becomes the only target, so
                // the routine still has something to play on.
                if(targets.Count <= 0)
                {
                    targets.Add(new SkillTarget(player.Model, "effect"));
                }

                // With SYNC_START, the inner effects wait until OnSkillEnd calls PlaySyncEffect;
                // with any other sync value they are applied right after the skill is added.
                if (Data.PassiveSkills[pId].sync == (int)SkillSyncType.SYNC_START)
                {
                    var hander = new ProcesserCallBack((int)SkillCallBackType.OnSkillEnd, PlaySyncEffect);
                    Skill skill = SkillManager.Instance.AddSkill(groupId, player.Model, targets.ToArray(), new ProcesserCallBack[] { hander },player);
                    // The name joins the user id, "PassiveSkill" and the skill's hash code; user
                    // 42 with hash 1234 gives "42PassiveSkill1234".
                    skill.Name = String.Format("{0}{1}{2}", headEff.user_id.Value, "PassiveSkill", skill.GetHashCode());
                }
                else
                {
                    Skill skill = SkillManager.Instance.AddSkill(groupId, player.Model, targets.ToArray(), null, player);
                    skill.Name = String.Format("{0}{1}{2}", headEff.user_id.Value, "PassiveSkill", skill.GetHashCode());
                    PlaySyncEffect(null);
                }

            }
            else
            {
                PlaySyncEffect(null);
            }
        }
        /// <summary>
        /// The argument is ignored, so the method works both as the skill callback and as a direct
        /// call.
        /// </summary>
        public void PlaySyncEffect(object o)
        {
            if(tempFightEff != null && tempFightEff.Count > 0)
            {
                BattleBase battle = BattleManager.Instance.CurrentBattle;
                // The cloned battle-result effects are given to the handler as Skill-sourced
                // rewards before any other effect runs.
                RewardHandler rh = battle.RHandler.Get();

                rh.Init(tempFightEff,SourceType.Skill);
            }
            // Grouped skill ranges are parsed from eData first. Whatever eData still holds is then
            // executed directly, and the groups run last.
            List<List<protobuf.pbFightEffect>> allEff = ParseSkillRange(eData);
            if(eData.Count>0)
            {
                CommandEffectMgr.Instance.DirectExecEffect(eData, EffectSource.PassiveSkill);
            }
            ExecGroupSkill(allEff, EffectSource.PassiveSkill);
            // The command finishes here rather than in ParseData, so it stays open while a
            // SYNC_START skill plays.
            isFinish = true;
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void Exec(protobuf.pbFightEffect data)
        {
            base.Exec(data);
            
        }
        
    }
}
