/*
 * Plays one active skill command. Parse first scans the command's effect list for the skill id and
 * for the towers and cubes the skill hits. It then moves every bracketed passive-skill block out
 * of that list into PassiveData groups, and starts the skill routine on the caster's tower.
 * PlaySyncEffect runs either from the routine's callback, when the skill is marked sync, or
 * straight away. It schedules event-prop creations with staggered start times, hands the remaining
 * entries to the fight effect manager and queues the passives as one effect. Update stays idle
 * while _waitCallBack is set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ELMEREX
{
    public class ActiveSkillEffect : FightEffectBase
    {
        /// <summary>
        /// Passive blocks cut from the effect list by Parse, added as each block's end marker is
        /// reached, so a nested block comes before the block that encloses it.
        /// </summary>
        private List<PassiveData> allPassive;
        /// <summary>
        /// Set while a sync skill routine is pending and cleared at the end of PlaySyncEffect;
        /// Update does nothing while it is true.
        /// </summary>
        private bool _waitCallBack;

        /// <summary>
        /// Passes true as the parse flag whatever _parse the caller gives.
        /// </summary>
        public override void Init(string name, protobuf.pbFightCmd cmd, bool _parse = true)
        {
            base.Init(name, cmd, true);
        }

        /// <summary>
        /// Returns the first target whose name and sub-name both match, so each pair appears once
        /// in the list; otherwise it creates one for go and appends it. On a match, go and _param
        /// are ignored: a second "animate" call for another tower returns the first tower's target.
        /// </summary>
        public static SkillTarget TargetCheck(List<SkillTarget> targets, GameObject go, string name = "effect",object[] _param=null, string _subName = null)
        {
            for(int i = 0; i < targets.Count; i++)
            {
                if(targets[i].name == name && targets[i].subName ==_subName)
                {
                    return targets[i];
                }
            }

            SkillTarget _target = new SkillTarget(go, name, _param, _subName);
            targets.Add(_target);

            return _target;
        }

        //先把此次行动涉及到的CUBE和塔  创建并传入技能释放中
        public override void Parse()
        {
            base.Parse();
            int userid = fightEffectCmd.user_id.Value;
            BattleBase battle = BattleManager.Instance.CurrentBattle;
            Player player = battle.GetPlayer(userid);

            List<SkillTarget> targets = new List<SkillTarget>();
            // Stays 0 if the list has no SkillId entry, and that 0 is then used as the key into
            // Data.ActiveSkills.
            int skillId = 0;
            for (int i = 0; i < fightEffectCmd.effect_list.list.Count; i++)
            {
                var item = fightEffectCmd.effect_list.list[i];
                if(item.type == (int)FightEffType.SkillId)
                {
                    skillId = item.args[0];
                    continue;
                }
                //攻击的放第一个
                if(item.target_idSpecified && item.target_id.Value != 0
                    && (int)item.type != (int)FightEffType.SkillValue &&
                    (int)item.type != (int)FightEffType.Attack)
                {
                    // Any entry with a nonzero target other than SkillValue and Attack names that
                    // target's tower, but since TargetCheck dedupes by name only the first such
                    // tower becomes the "animate" target.
                    Player oppPlayer = battle.GetPlayer(item.target_id.Value);
                    
                    TargetCheck(targets, oppPlayer.Tower, "animate");
                }
                if(item.type == (int)FightEffType.ChangeItem || item.type == (int)FightEffType.CreateEventProp)
                {
                    Cube cube = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(item.args[0],item.args[1]);
                    // args[0] and args[1] locate the cube by face index; all cube hits share one
                    // "effect" target, so only the first cube's object is used, while args[0] of
                    // every ChangeItem or CreateEventProp is added to that target's param.
                    var _target = TargetCheck(targets, cube.CurrShowGO, "effect");
                    _target.param.Add(item.args[0]);
                }
                if (item.type == (int)FightEffType.TraverseBoom)
                {
                    Cube cube = RubikMgr.Instance.RubikInstance.GetCubeByCubeId(item.args[0]);
                    TargetCheck(targets, cube.CurrShowGO, "effect");
                }
                // A RepairCube entry counts as a target only when args[1] is 0.
                if (item.type == (int)FightEffType.RepairCube && item.args[1]==0)
                {
                    Cube cube = RubikMgr.Instance.RubikInstance.GetCubeByCubeId(item.args[0]);
                    TargetCheck(targets, cube.CurrShowGO, "effect");
                }
            }

            // The second pass pulls passive blocks out of the list, using the stack to resume an
            // enclosing block after a nested one ends.
            Stack<PassiveData> stack = new Stack<PassiveData>();
            allPassive = new List<PassiveData>();
            PassiveData passive = new PassiveData(1);
            int cur_depth = 1;
            //添加被动技能
            int j = 0;
            // j advances only past entries outside every block, because Remove shifts later
            // entries down. Example: [A, Begin1, X, Begin2, Y, End2, End1, B] leaves [A, B] and
            // gives allPassive {Begin2, Y, End2} then {Begin1, X, End1}.
            while (j < fightEffectCmd.effect_list.list.Count)
            {
                var item = fightEffectCmd.effect_list.list[j];
                if (item.type == (int)FightEffType.PassiveSkillBegin)
                {
                    // A Begin inside an open block pushes that block and opens a new one a level
                    // deeper.
                    if (passive.HasData())
                    {
                        stack.Push(passive);
                        cur_depth += 1;
                        passive = new PassiveData(cur_depth);
                    }
                    passive.AddData(item);
                    fightEffectCmd.effect_list.list.Remove(item);
                }
                else if (item.type == (int)FightEffType.PassiveSkillEnd)
                {
                    passive.AddData(item);
                    allPassive.Add(passive);
                    fightEffectCmd.effect_list.list.Remove(item);

                    // Closing a nested block resumes its parent and that parent's depth.
                    if (stack.Count > 0)
                    {
                        passive = stack.Pop();
                        cur_depth = passive.depth;
                    }
                    else
                    {
                        // After the outermost block closes, an empty block at the current depth
                        // waits for the next Begin.
                        passive = new PassiveData(cur_depth);
                    }
                }
                else if(passive.HasData())
                {
                    passive.AddData(item);
                    fightEffectCmd.effect_list.list.Remove(item);
                }
                else
                {
                    ++j;
                }
            }

            // With no targets found, the caster's own tower becomes the "animate" target, so the
            // routine always gets one.
            if (targets.Count == 0)
            {
                targets.Add(new SkillTarget(player.Tower, "animate"));
            }

            // A routine id of 0 or less means no skill animation, and the effects play at once.
            int activeSkillRoutine = Data.ActiveSkills[skillId].routine_id;
            if (activeSkillRoutine > 0)
            {
                Player srcPlayer = player;
                if (Data.ActiveSkills[skillId].sync == 1)
                {
                    // PlaySyncEffect is wrapped as the routine's callback; until it runs,
                    // _waitCallBack holds Update back.
                    _waitCallBack = true;
                    ProcesserCallBack call = new ProcesserCallBack(1, new ProcesserCallBack.callBack(PlaySyncEffect));
                    Skill skill = SkillManager.Instance.AddSkill(activeSkillRoutine, srcPlayer.Tower, targets.ToArray(), new ProcesserCallBack[] { call });
                    // The name joins the user id with the skill's hash code.
                    skill.Name = userid + "Skill" + skill.GetHashCode();
                }
                else
                {
                    // Not sync: the animation and the effects start in the same call.
                    Skill skill = SkillManager.Instance.AddSkill(activeSkillRoutine, srcPlayer.Tower, targets.ToArray());
                    skill.Name = userid + "Skill" + skill.GetHashCode();
                    PlaySyncEffect();
                }
            }
            else
            {
                PlaySyncEffect();
            }
        }
        /// <summary>
        /// Each CreateEventProp is taken out of the list and given a start 0.2 s after the previous
        /// one, so three props start at 0.2, 0.4 and 0.6. i only advances when nothing was removed.
        /// </summary>
        public void PlaySyncEffect(object param = null)
        {
           
            float time = 0f;
            int i = 0;
            while (i < fightEffectCmd.effect_list.list.Count)
            {
                var item = fightEffectCmd.effect_list.list[i];
                if(item.type == (int)FightEffType.CreateEventProp)
                {
                    var eventPropEffect = HandleCmd(fightEffectCmd.effect_list.list[i], new object[] { fightEffectCmd });
                    time += 0.2f; 
                    (eventPropEffect as CreateEventProp).startTime = time;
                    eventPropEffect.IsStart = true;
                    
                    allEffect.Add(eventPropEffect);
                    fightEffectCmd.effect_list.list.RemoveAt(i);
                }
                else
                {
                    ++i;
                }

            }

            // This runs after both extractions, so the manager sees neither event-prop entries nor
            // passive blocks.
            FightCmdMgr.Instance.fightEffectMgr.SinglyDealFightCmd(fightEffectCmd);
            if (allPassive != null && allPassive.Count > 0)
            {
                // All passive blocks go into a single PassiveSkill effect; a null result is
                // skipped.
                EffectBase e = FightEffectBase.ExecuteEffect(FightEffType.PassiveSkill, allPassive);
                if(e != null)
                {
                    allEffect.Add(e);
                }
            }

            _waitCallBack = false;
        }

        /// <summary>
        /// Completed children are removed without advancing i; the others are updated. A child that
        /// completes during its update is removed on the next call.
        /// </summary>
        public override void Update(float delta)
        {
            if(_waitCallBack)
            {
                return;
            }
            base.Update(delta);
            if (allEffect.Count > 0)
            {
                int i = 0;
                while (i < allEffect.Count)
                {
                    if (allEffect[i].IsComplete)
                    {
                        allEffect.RemoveAt(i);
                    }
                    else
                    {
                        allEffect[i].Update(delta);
                        ++i;
                    }
                }
            }
        }
    }
}
