/*
 * EffectBase that plays a list of PassiveData runs and reports completion through Update. SetData
 * supplies the list; StartEffect plays the runs it removes and sets _switch. Update calls
 * StartEffect again each time no skill callback is pending, until the list is empty and IsComplete
 * is set. cbcount tracks pending callbacks: every PlayEffect raises it once and every
 * PlaySyncEffect lowers it once.
 */
using System.Collections.Generic;
using protobuf;
using UnityEngine;
using DG.Tweening;
namespace ELMEREX
{
    public class PassiveSkillEffect : EffectBase
    {
        /// <summary>
        /// Runs still to play; StartEffect removes each run it plays.
        /// </summary>
        private List<PassiveData> data = null;
        /// <summary>
        /// Skill callbacks raised but not yet run; a new pass starts only at zero or below.
        /// </summary>
        private int cbcount = 0;
        /// <summary>
        /// Reset to 1 by SetData and raised once per StartEffect pass.
        /// </summary>
        private int currdepth = 1;
        /// <summary>
        /// Set once a pass has played a run; from then on Update keeps calling StartEffect whenever
        /// cbcount allows.
        /// </summary>
        private bool _switch = false;
        public PassiveSkillEffect(pbFightEffect pb):base(pb) {
            
        }

        public override void Logic(){
        }
		/// <summary>
		/// Expects a List of PassiveData as the first object, which ExecuteEffect passes through.
		/// </summary>
		public override void SetData(params object[] objs){
			data = objs [0] as List<PassiveData>;
            currdepth = 1;
		}
        public override void StartEffect(){
            // An empty list completes at once; this is also how the last pass ends the effect.
            if(data.Count <= 0)
            {
                this.IsComplete = true;
                return;
            }
            for (int i = 0; i < data.Count; i++){
                PassiveData pd = data[i];
                data.Remove(pd);
                PlayEffect(pd.data);
                _switch = true;
            }
            currdepth++;
        }
        public override bool Update(float delta){
            // Example: a pass plays one synced run, so cbcount is 1 and Update waits; the skill
            // callback runs PlaySyncEffect, cbcount drops to 0, and the next Update starts the
            // next pass.
            if (_switch  && cbcount <= 0){
                cbcount = 0;
                StartEffect();
            }
            return this.IsComplete;
        }
        private void PlayEffect(List<pbFightEffect> data){
            // The head entry supplies the passive skill id in args[0] and is removed before the
            // body is processed.
            pbFightEffect skillCmd = data[0];
            data.Remove(skillCmd);
            int psid = skillCmd.args[0];
            List<SkillTarget> _targets = new List<SkillTarget>();
            for (int j = 0; j < data.Count; j++)
            {
                pbFightEffect e = data[j];
                if (e.type == (int)FightEffType.SkillAddProp ||
                e.type == (int)FightEffType.SkillDeProp)
                {
                    Cube _a = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(e.args[0], e.args[1]);
                    SkillTarget s = ActiveSkillEffect.TargetCheck(_targets, _a.CurrShowGO, "effect");
                    s.param.Add(e.args[0]);
                }
                // Renumbering to FightEffType.PassiveSkillAdd is what lets SinglyDealEffects pick
                // these entries out.
                if(e.type == (int)EffectType.PassiveSkillAdd){
                    e.type = (int)FightEffType.PassiveSkillAdd;
                }
                if(e.type == (int)EffectType.PassiveEventProp){
                    e.type = (int)FightEffType.PassiveEventProp;
                }
            }

            int skillid = Data.PassiveSkills[psid].routine_id;
            if (skillid > 0){
                BattleBase battle = BattleManager.Instance.CurrentBattle;
                Player p = battle.GetPlayer((int)skillCmd.user_id);
                if (_targets.Count <= 0){
                    _targets.Add(new SkillTarget(p.Model, "animate"));
                }
                // Synced skills defer the body entries to the skill's callback, which is why
                // cbcount stays raised until it runs.
                if (Data.PassiveSkills[psid].sync == 1){
                    ProcesserCallBack pr = new ProcesserCallBack(1, PlaySyncEffect);
                    pr.param = data;
                    Skill s = SkillManager.Instance.AddSkill(skillid, p.Model, _targets.ToArray(), new[] { pr });
                    s.Name = skillCmd.user_id + "PassiveSkill" + s.GetHashCode();
                    cbcount++;
                }else{
                    Skill s = SkillManager.Instance.AddSkill(skillid, p.Model, _targets.ToArray());
                    s.Name = skillCmd.user_id + "PassiveSkill" + s.GetHashCode();
                    // The non-synced and no-animation paths also call PlaySyncEffect. That lowers
                    // cbcount, so they raise it first to keep pending synced callbacks counted.
                    cbcount++;
                    PlaySyncEffect(data);
                }
            }else{
                // With no skill to play, the entries run at once, with cbcount raised first so the
                // call below brings it back to its earlier value.
                cbcount++;
                PlaySyncEffect(data);
            }
        }
        public void PlaySyncEffect(object param){
            List<pbFightEffect> effs = param as List<pbFightEffect>;
            FightCmdMgr.Instance.fightEffectMgr.SinglyDealEffects(effs);

            cbcount--;
        }
    }
}
