/*
 * Handles event-trigger blocks that open with a TriggerEvent effect. ParseData moves everything up
 * to the first TriggerEventEnd into a lead group, then cuts the rest into groups closed by further
 * TriggerEventEnd markers, leaving eData empty. ShowEventEffect shows the lead group: it looks up
 * the event config, runs grouped skills, and may start the event routine, with SyncOtherEffect
 * applying the plain effects. The later groups are executed directly. Exec and Finish are other
 * entry points into the same display and sync steps.
 */
using System.Collections.Generic;
using protobuf;

namespace ELMEREX
{
    public class TriggerEventCommandEffect : CommandEffectBase
    {
        public TriggerEventCommandEffect(CommandEffType type) : base(type)
        {
        }
        public override void ParseData()
        {
            if (eData[0].type != (int)CommandEffType.TriggerEvent)
            {
                isFinish = true;
                return;
            }

            List<List<pbFightEffect>> allEff = new List<List<pbFightEffect>>();
            List<pbFightEffect> preEff = new List<pbFightEffect>();
            int i = 0;
            // i stays 0 and each pass removes the front item, so preEff gets everything up to and
            // including the first end marker. For [T, a, E, b, E], preEff becomes [T, a, E] and
            // eData becomes [b, E].
            for (i = 0; i < eData.Count;)
            {
                if (eData[i].type == (int)CommandEffType.TriggerEventEnd)
                {
                    preEff.Add(eData[i]);
                    eData.RemoveAt(i);
                    break;
                }
                preEff.Add(eData[i]);
                eData.RemoveAt(i);
            }
            
            List<pbFightEffect> endEff = new List<pbFightEffect>();
            // The same front-removal loop: items build up in endEff, and each end marker closes a
            // group without being kept, so [b, E] gives one group [b].
            for (int j = 0; j < eData.Count;)
            {
                if(eData[j].type == (int)CommandEffType.TriggerEventEnd)
                {
                    allEff.Add(endEff);
                    endEff = new List<pbFightEffect>();
                }else
                {
                    endEff.Add(eData[j]);
                }
                eData.RemoveAt(j);
            }
            ShowEventEffect(preEff);
            for (int j = 0; j < allEff.Count; j++)
            {
                CommandEffectMgr.Instance.DirectExecEffect(allEff[j], eSource);
            }
        }
        /// <summary>
        /// Shows only the first queued effect as an event, so eData must not be empty.
        /// </summary>
        public override void Exec(pbFightEffect data)
        {
            base.Exec(data);
            List<pbFightEffect> current = new List<pbFightEffect>();
            current.Add(eData[0]);
            eData.RemoveAt(0);
            ShowEventEffect(current);
        }

        private void ShowEventEffect(List<pbFightEffect> allEff)
        {
            config_event evt = null;
            // allEff[0].args[0] is the event id; an unknown id finishes the command without
            // running anything else.
            if(!Data.Events.TryGetValue(allEff[0].args[0],out evt))
            {
                isFinish = true;
                return;
            }
            List<List<pbFightEffect>> groupSkillEff = ParseSkillRange(allEff);
            ExecGroupSkill(groupSkillEff, EffectSource.PassiveSkill);
            if (evt.routine_id > 0)
            {
                List<SkillTarget> targets = CommandUtils.CreateAllTargetEffect(allEff);
                List<SkillTarget> animateTargets = CommandUtils.CreateAllTargetAnimate(allEff);
                List<SkillTarget> attackTargets = CommandUtils.CreateAllTargetAttack(allEff);
                targets.AddRange(animateTargets);
                targets.AddRange(attackTargets);
                KeyValuesUpdate kv = new KeyValuesUpdate("start", evt);
                MessageCenter.SendMessage("EventTip", kv);
                // ASYNC passes allEff to the OnSkillEnd callback through p.param, so the effects
                // apply after the routine. SYNC_START applies them right after adding the skill,
                // and any other sync value applies nothing here.
                if (evt.sync == (int)SkillSyncType.ASYNC)
                {
                    ProcesserCallBack p = new ProcesserCallBack((int)SkillCallBackType.OnSkillEnd, SyncOtherEffect);
                    p.param = allEff;
                    SkillManager.Instance.AddSkill(evt.routine_id, null, targets.ToArray(), new ProcesserCallBack[] { p });
                }
                else if (evt.sync == (int)SkillSyncType.SYNC_START)
                {
                    SkillManager.Instance.AddSkill(evt.routine_id, null, targets.ToArray());
                    SyncOtherEffect(allEff);
                }
            }
            else
            {
                SyncOtherEffect(allEff);
            }
            isFinish = true;
        }
        /// <summary>
        /// Drops TriggerEvent and TriggerEventEnd markers from the given list and from eData, and
        /// executes whatever remains of each. The index advances only when an item is kept, so [T,
        /// E, x] becomes [x].
        /// </summary>
        public void SyncOtherEffect(object param = null)
        {
            if(param != null)
            {
                List<pbFightEffect> pe = param as List<pbFightEffect>;
                int j = 0;
                while (j < pe.Count)
                {
                    if (pe[j].type ==(int)CommandEffType.TriggerEvent
                       || pe[j].type == (int)CommandEffType.TriggerEventEnd)
                    {
                        pe.RemoveAt(j);
                    }else
                    {
                        j++;
                    }
                }
                if (pe.Count > 0)
                {
                    CommandEffectMgr.Instance.DirectExecEffect(pe, eSource);
                }
            }
            int i = 0;
            while (i < eData.Count)
            {
                if (eData[i].type == (int)CommandEffType.TriggerEvent
                   || eData[i].type == (int)CommandEffType.TriggerEventEnd)
                {
                    eData.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            if (eData.Count > 0)
            {
                CommandEffectMgr.Instance.DirectExecEffect(eData, eSource);
            }
            this.isFinish = true;
            // The "end" tip is sent only when param is a config_event with a routine.
            if(param != null && param.GetType() == typeof(config_event) && ((config_event)param).routine_id > 0)
            {
                KeyValuesUpdate kv = new KeyValuesUpdate("end", param);
                MessageCenter.SendMessage("EventTip", kv);
            }
        }
        /// <summary>
        /// Passes no list, so only the effects still in eData are cleaned and executed.
        /// </summary>
        public override void Finish()
        {
            SyncOtherEffect();
        }
    }
}
