/*
 * Holds fight commands stored under a name until they are built, plus the list of running
 * FightEffectBase objects updated each frame. CreateAction builds an attack, move or skill effect
 * from a stored command by its act value and drops the stored command. StartAction adds the effect
 * to the update list, and the effect leaves it through RemoveEffect when disposed.
 * SinglyDealFightCmd and SinglyDealEffects run effects at once with Logic then Dispose, without
 * queuing them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using protobuf;
using UnityEngine.UI;

namespace ELMEREX
{
    public class FightEffectMgr {

        /// <summary>
        /// One command per name; a later AddEffectDate under the same name replaces the earlier
        /// one.
        /// </summary>
        Dictionary<string, pbFightCmd> allEffectDate = new Dictionary<string, pbFightCmd>();

        List<FightEffectBase> allEffect = new List<FightEffectBase>();

        /// <summary>
        /// Taken only around the Add in StartAction.
        /// </summary>
        private Object locker = new Object();


        public FightEffectMgr(){}
		
		public bool CheckHasFightEffect(){
			if(allEffect.Count > 0){
				return true;
			}
			return false;
		}

        public void AddEffectDate(string name, pbFightCmd data){
            // The stored value is a new pbFightCmd filled from data by Util.IncUpdateData, not the
            // passed object itself.
            pbFightCmd newdata = new pbFightCmd();
            Util.IncUpdateData(newdata, data, false);
            allEffectDate[name]=newdata;
        }
        public pbFightCmd GetEffectDate(string name){
            pbFightCmd value = null;
            allEffectDate.TryGetValue(name, out value);
            return value;
        }

        public void RemoveEffect(FightEffectBase eb){
            if(allEffect.Contains(eb)){
                allEffect.Remove(eb);
            }
        }

        /// <summary>
        /// Returns null when the name is absent or the act is not attack, move or skill; a found
        /// entry is removed even then, so each stored name can be built once.
        /// </summary>
        public FightEffectBase CreateAction(string name, bool _parse = true){
            pbFightCmd cmd = null;
            FightEffectBase value = null;
            if(allEffectDate.TryGetValue(name, out cmd)){
                 value = ExecuteFightEffect(name, cmd, _parse);
                allEffectDate.Remove(name);
            }
            return value;
        }
        public void StartAction(FightEffectBase feb){
            if (feb == null) return;
            lock(locker){
                allEffect.Add(feb);
            }
        }
        public FightEffectBase CreateAndStartAction(string name){
            FightEffectBase feb = CreateAction(name);
            StartAction(feb);
            return feb;
        }

        public void UpdateLogic(float delta){
            if(allEffect.Count > 0){
                for(int i = 0; i < allEffect.Count; i ++){
                    allEffect[i].Update(delta);
                }
            }
        }


        /// <summary>
        /// 无动画，直接执行逻辑，用来执行老的战斗结算
        /// </summary>
        /// <param name="cmd">Cmd.</param>
        public void SinglyDealFightCmd(pbFightCmd cmd)
        {
            // Helper instance used only for HandleCmd; its Init runs the base Parse, which does
            // nothing.
            FightEffectBase f = new FightEffectBase();
            f.Init(string.Empty, cmd);
            EffectBase e = null;
            Stack<PassiveEffect> stack = new Stack<PassiveEffect>();
            PassiveEffect pe = null;
            // Same head and end bracket scan, but every run starts as soon as its end arrives,
            // inner runs included, and inner runs are not attached as children; entries outside
            // runs are executed at once with the command as parameter.
            for (int i = 0; i < cmd.effect_list.list.Count; )
            {
                var c = cmd.effect_list.list[i];
                if(c.type == (int)EffectType.PassiveSkillHead){
                    int uid = (int)c.user_id;
                    if(pe != null){
                        stack.Push(pe);
                    }
                    pe = SkillEffectMgr.Instance.CreateEffect(uid);
                    pe.AddData(c);
                    cmd.effect_list.list.Remove(c);
                }else if(c.type == (int)EffectType.PassiveSkillEnd){
                    pe.AddData(c);
                    pe.Start();
                    cmd.effect_list.list.Remove(c);
                    if(stack.Count > 0){
                        pe = stack.Pop();
                    }else{
                        pe = null;
                    }
                }else if(pe != null){
                    pe.AddData(c);
                    cmd.effect_list.list.Remove(c);
                }else{
                    e = f.HandleCmd(cmd.effect_list.list[i], new object[] { cmd });
                    e.Logic();
                    e.Dispose();
                    i++;
                }
            }
        }

        /// <summary>
        /// First extracts every PassiveSkillAdd entry and runs them as one effect whose class the
        /// first entry picks. That effect is built with the remaining list as its parameter, then
        /// given the extracted list through SetData. The rest then run in order, stopping after the
        /// first TriggerEventProp. Example: [A, T, B, C] runs A and T, passes [B, C] to T's effect,
        /// and does not run B or C here.
        /// </summary>
        public void SinglyDealEffects(List<pbFightEffect> efs)
        {
            FightEffectBase f = new FightEffectBase();
            EffectBase e = null;
            List<pbFightEffect> _dealeffs = new List<pbFightEffect>();
            for (int i = 0; i < efs.Count; )
            {
                if(efs[i].type == (int)FightEffType.PassiveSkillAdd){
                    _dealeffs.Add(efs[i]);
                    efs.RemoveAt(i);
                }else{
                    i++;
                }
            }
            if(_dealeffs.Count > 0){
                e = f.HandleCmd(_dealeffs[0], new object[] { efs });
                e.SetData(_dealeffs);
                e.Logic();
                e.Dispose();
            }
            for (int i = 0; i < efs.Count; i++)
            {
                e = f.HandleCmd(efs[i]);
                e.Logic();
                e.Dispose();
                if(efs[i].type == (int)FightEffType.TriggerEventProp){
                    if(i < efs.Count - 1){
                        List<pbFightEffect> next = new List<pbFightEffect>();
                        for (int j = i+1; j < efs.Count; j++)
                        {
                            next.Add(efs[j]);
                        }
                        // Set after Logic and Dispose, so the trigger effect receives its
                        // follow-up entries only after it has run.
                        e.SetData(next);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Unknown act values give null; _start is passed on as Init's parse flag.
        /// </summary>
        private FightEffectBase ExecuteFightEffect(string name, pbFightCmd cid, bool _start = true)
        {
            FightEffectBase effect = null;
            switch (cid.act)
            {
                case (int)PlayerActionType.PlayerActionAttack:
                    effect = new AttackEffect();
                    break;
                case (int)PlayerActionType.PlayerActionMove:
                    effect = new WalkEffect();
                    break;
                case (int)PlayerActionType.PlayerActionSkill:
                    effect = new ActiveSkillEffect();
                    break;
            }
            if (effect != null)
            {
                effect.Init(name, cid, _start);
            }

            return effect;
        }
    }
}
