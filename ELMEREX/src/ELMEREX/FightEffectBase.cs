/*
 * Turns one fight command (pbFightCmd) into a queue of effect groups and plays them frame by
 * frame. Init stores the command, resolves the acting player, creates empty queues and may call
 * Parse, which subclasses override to fill allFightEffect with one list of EffectBase per step.
 * NextEffectList moves the front group into allEffect, the running group; the base Update disposes
 * the object once allEffect is empty, which removes it from the manager's update list.
 * Passive-skill runs, bracketed by head and end entries, are pulled out of the effect list into
 * PassiveEffect objects, and HandleCmd maps the other entries to concrete EffectBase subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using protobuf;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace ELMEREX
{
    public class FightEffectBase
    {
        public string name;

        /// <summary>
        /// Command given to Init; HandleEffectHead removes entries from its effect list, so the
        /// command is changed in place.
        /// </summary>
        protected pbFightCmd fightEffectCmd;

        /// <summary>
        /// Stays null when the command carries no user_id.
        /// </summary>
        public Player player;

        /// <summary>
        /// Queue of pending groups; index 0 is the next group NextEffectList will run.
        /// </summary>
        protected List<List<EffectBase>> allFightEffect;
        /// <summary>
        /// Group currently running; with the base Update, an empty list here disposes the object on
        /// its next Update.
        /// </summary>
        protected List<EffectBase> allEffect;

        public FightEffectBase() {}

        /// <summary>
        /// Must run before Update or HandleEffectHead, because it creates both lists; passing
        /// _parse as false lets the caller fill the queues later.
        /// </summary>
        public virtual void Init(string name, pbFightCmd cmd, bool _parse = true){
            this.name = name;
            fightEffectCmd = cmd;
            if (cmd.user_id != null)
                player = BattleManager.Instance.CurrentBattle.GetPlayer((int)cmd.user_id);

            allFightEffect = new List<List<EffectBase>>();
            allEffect = new List<EffectBase>();
            if (_parse) Parse();
        }
        public virtual void HandleEffectHead(){
            // Reads entry 0, so the effect list must not be empty; nothing is consumed unless the
            // command opens with a passive head.
            if(fightEffectCmd.effect_list.list[0].type == (int)EffectType.PassiveSkillHead){
                Stack<PassiveEffect> stack = new Stack<PassiveEffect>();
                PassiveEffect pe = null;
                // There is no increment because every branch removes the current entry, so i keeps
                // pointing at the next unread one.
                for (int i = 0; i < fightEffectCmd.effect_list.list.Count;){
                    var cmd = fightEffectCmd.effect_list.list[i];
                    if(cmd.type == (int)EffectType.PassiveSkillHead){
                        int uid = (int)cmd.user_id;
                        // A nested head pushes the open run and makes the new one current; for
                        // Head A, Head B, End B, End A, B becomes a child of A.
                        if(pe != null){
                            stack.Push(pe);
                        }
                        pe = SkillEffectMgr.Instance.CreateEffect(uid);
                        pe.AddData(cmd);
                        fightEffectCmd.effect_list.list.Remove(cmd);
                    }else if(cmd.type == (int)EffectType.PassiveSkillEnd){
                        pe.AddData(cmd);
                        fightEffectCmd.effect_list.list.Remove(cmd);
                        // Closing an inner run hands it to its parent, which starts its children
                        // after its own effects are processed.
                        if(stack.Count > 0){
                            PassiveEffect _pe = pe;
                            pe = stack.Pop();
                            pe.AddChild(_pe);
                        }else{
                            // Closing the outermost run starts it and stops the scan, so only the
                            // leading passive block is consumed and later entries remain for
                            // Parse.
                            pe.Start();
                            pe = null;
                            break;
                        }
                    }else if(pe != null){
                        // Entries inside a run are renumbered from EffectType codes to
                        // FightEffType codes so later dispatch by FightEffType recognises them.
                        if(cmd.type == (int)EffectType.PassiveSkillAdd){
                            cmd.type = (int)FightEffType.PassiveSkillAdd;
                        }
                        if(cmd.type == (int)EffectType.PassiveEventProp){
                            cmd.type = (int)FightEffType.PassiveEventProp;
                        }
                        pe.AddData(cmd);
                        fightEffectCmd.effect_list.list.Remove(cmd);
                    }
                }
            }
        }

        public virtual void Update(float delta){
            if(allEffect.Count == 0 ){
                Dispose();
            }
        }

        public virtual void Parse(){}
        /// <summary>
        /// Same bracket scan as HandleEffectHead, but over any list, without stopping at the first
        /// outermost end, and skipping entries outside runs. Returns the run still open at the end
        /// of the list, or null when all closed. Example: [Walk, Head, X, End] skips Walk (i
        /// becomes 1), removes Head, X and End, starts that run, returns null and leaves [Walk].
        /// </summary>
        protected virtual PassiveEffect HandlePassiveEffect(List<pbFightEffect> effects)
        {
            Stack<PassiveEffect> stack = new Stack<PassiveEffect>();
            PassiveEffect pe = null;
            for (int i = 0; i < effects.Count; )
            {
                var cmd = effects[i];
                if (cmd.type == (int)EffectType.PassiveSkillHead)
                {
                    int uid = (int)cmd.user_id;
                    if (pe != null)
                    {
                        stack.Push(pe);
                    }
                    pe = SkillEffectMgr.Instance.CreateEffect(uid);
                    pe.AddData(cmd);
                    effects.Remove(cmd);
                }
                else if (cmd.type == (int)EffectType.PassiveSkillEnd)
                {
                    pe.AddData(cmd);
                    effects.Remove(cmd);
                    if (stack.Count > 0)
                    {
                        PassiveEffect _pe = pe;
                        pe = stack.Pop();
                        pe.AddChild(_pe);
                    }
                    else
                    {
                        pe.Start();
                        pe = null;
                    }
                }
                else if (pe != null)
                {
                    if (cmd.type == (int)EffectType.PassiveSkillAdd){
                        cmd.type = (int)FightEffType.PassiveSkillAdd;
                    }
                    if (cmd.type == (int)EffectType.PassiveEventProp){
                        cmd.type = (int)FightEffType.PassiveEventProp;
                    }
                    pe.AddData(cmd);
                    effects.Remove(cmd);
                }
                else
                {
                    // Only entries outside a run advance the index; all others were removed from
                    // the list.
                    i++;
                }
            }
            return pe;
        }

        /// <summary>
        /// Clears allEffect, then copies the front group into it with IsStart set and drops that
        /// group; with an empty queue, allEffect stays empty.
        /// </summary>
        protected virtual void NextEffectList()
        {
            allEffect.Clear();
            if (allFightEffect.Count > 0)
            {
                for (int i = 0; i < allFightEffect[0].Count; i++)
                {
                    allEffect.Add(allFightEffect[0][i]);
                    // Index i is valid here because allEffect was cleared before the copy.
                    allEffect[i].IsStart = true;
                }
                allFightEffect[0].Clear();
                allFightEffect.RemoveAt(0);
            }
        }

        protected bool CheckHaveNextEffect(){
            if(allFightEffect.Count > 0){
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes this object from the manager's update list, so its Update is no longer called
        /// from there.
        /// </summary>
        public virtual void Dispose(){
            FightCmdMgr.Instance.fightEffectMgr.RemoveEffect(this);
        }

        /// <summary>
        /// Only PassiveSkill creates an effect; for any other type, the null-conditional calls are
        /// skipped and null is returned. For PassiveSkillEffect, objs[0] is read as a List of
        /// PassiveData.
        /// </summary>
        public static EffectBase ExecuteEffect(FightEffType type, params object[] objs){
    		EffectBase effect = null;
    		switch (type){
    			case FightEffType.PassiveSkill:
    				effect = new PassiveSkillEffect(null);
    				break;
                    
    		}
            effect?.SetData(objs);
            effect?.StartEffect();
            return effect;
    	}
        /// <summary>
        /// Chooses a subclass by casting the entry type: AddProp and DeProp both give ChangeItem,
        /// Hurt and Heal give ChangeHp, the two shield types give ChangeShield. TriggerEvent and
        /// unknown types fall back to a plain EffectBase, so the result is never null, and SetData
        /// gets param even when it is null.
        /// </summary>
        public EffectBase HandleCmd(pbFightEffect eff, object[] param = null)
        {
            EffectBase effect = null;
            switch ((FightEffType)eff.type)
            {
                case FightEffType.SkillCommon:
                    effect = new SkillCommon(eff);
                    break;
                case FightEffType.Walk:
                    effect = new WalkStep(eff);
                    break;
                case FightEffType.AddProp:
                    effect = new ChangeItem(eff);
                    break;
                case FightEffType.TriggerEventProp:
                    effect = new TriggerEventProp(eff);
                    break;
                case FightEffType.Hurt:
                    effect = new ChangeHp(eff);
                    break;
                case FightEffType.DeSheild:
                    effect = new ChangeShield(eff);
                    break;
                case FightEffType.DeProp:
                    effect = new ChangeItem(eff);
                    break;
                case FightEffType.AttackCube:
                    effect = new BombCube(eff);
                    break;
                case FightEffType.Heal:
                    effect = new ChangeHp(eff);
                    break;
                case FightEffType.AddSheild:
                    effect = new ChangeShield(eff);
                    break;
                case FightEffType.RefreshProp:
                    effect = new RefreshCube(eff);
                    break;
                case FightEffType.TriggerEvent:
                    break;
                case FightEffType.CreateEventProp:
                    effect = new CreateEventProp(eff);
                    break;
                case FightEffType.RepairCube:
                    effect = new RepairCube(eff);
                    break;
                case FightEffType.TripleEventProp:
                    effect = new EventPropTriple(eff);
                    break;
                case FightEffType.RefreshCD:
                    effect = new RefreshSkillCD(eff);
                    break;
                case FightEffType.FinishPassiveSkill:
                    effect = new SkillEnd(eff);
                    break;
                case FightEffType.PassiveSkill:
                    effect = new PassiveSkillEffect(eff);
                    break;
                case FightEffType.MoveEventProp:
                    effect = new MoveEventPropEffect(eff);
                    break;
                case FightEffType.SkillAddProp:
                    effect = new SkillAddProp(eff);
                    break;
                case FightEffType.SkillDeProp:
                    effect = new SkillDeProp(eff);
                    break;
                default:
                    break;
            }
            if (effect == null) effect = new EffectBase(eff);
            effect.SetData(param);
            return effect;
        }
    }
}
