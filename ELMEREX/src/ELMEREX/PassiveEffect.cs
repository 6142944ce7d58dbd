/*
 * Represents one passive-skill run collected between head and end entries, played when started and
 * able to start nested runs afterwards. AddData renumbers type codes and appends to PassiveData.
 * Start plays the skill chosen by the first entry's passive skill id, then processes the remaining
 * entries through SinglyDealEffects, at once or from the skill's callback when the skill is
 * synced. Finishing sets isFinish, which SkillEffectMgr uses to drop the run, and starts each
 * child.
 */
using System.Collections.Generic;
using protobuf;
using UnityEngine;
using DG.Tweening;

namespace ELMEREX
{
public class PassiveEffect {
	private int _uid;
	private PassiveData _data;
	private int _skillid;
	private bool _start = false;
	private bool _finish = false;

    public int UID{
        get{ return _uid; }
    }
	public bool isStart {
		get { return _start; }
	}
	public bool isFinish {
		get { return _finish; }
	}
	private List<PassiveEffect> children = new List<PassiveEffect> ();

	public PassiveEffect(int uid){
		_uid = uid;
		_data = new PassiveData(1);
	}

	public void AddData(pbFightEffect pb){
        if (pb.type == (int)EffectType.PassiveSkillAdd)
        {
            pb.type = (int)FightEffType.PassiveSkillAdd;
        }
        if (pb.type == (int)EffectType.PassiveEventProp)
        {
            pb.type = (int)FightEffType.PassiveEventProp;
        }
        _data.AddData(pb);
	}
	public void AddChild(PassiveEffect child){
		children.Add (child);
	}
	public void Start(){
		_start = true;
		PlayEffect (_data.data);
		SoundMgr.Instance.PlaySoundEffect (30011);
	}
	private void PlayEffect(List<pbFightEffect> data){
		// The first entry is the head, whose args[0] is the passive skill id; it is removed so the
		// list passed on holds only the body entries.
		pbFightEffect skillCmd = data[0];
		data.Remove (skillCmd);
		List<SkillTarget> _targets = new List<SkillTarget> ();
		for (int j = 0; j < data.Count; j++) {
			pbFightEffect e = data [j];
			// Each prop add or remove entry locates a cube by args[0] and args[1], makes its shown
			// object a target, and adds args[0] to that target's param list.
			if (e.type == (int)EffectType.SkillAddProp||e.type == (int)EffectType.SkillDeProp) {
				Cube _a = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex (e.args [0], e.args [1]);
				SkillTarget s = ActiveSkillEffect.TargetCheck (_targets, _a.CurrShowGO, "effect");
				s.param.Add (e.args [0]);
			}
		}
		int psid = skillCmd.args[0];
		int skillid = Data.PassiveSkills [psid].routine_id;
		if (skillid > 0) {
		    BattleBase battle = BattleManager.Instance.CurrentBattle;
		    Player p = battle.GetPlayer((int)skillCmd.user_id);
			// With no cube targets, the acting player's model becomes the only target.
			if (_targets.Count <= 0) {
				_targets.Add (new SkillTarget (p.Model, "animate"));
			}
			// When sync is 1 the entries wait for the skill's callback; otherwise they run
			// immediately while the skill plays.
			if (Data.PassiveSkills [psid].sync == 1) {
				ProcesserCallBack pr = new ProcesserCallBack(1, PlaySyncEffect);
				pr.param = data;
				Skill s = SkillManager.Instance.AddSkill(skillid, p.Model, _targets.ToArray(), new [] { pr });
				s.Name = skillCmd.user_id + "PassiveSkill" + s.GetHashCode ();
			} else {
				Skill s = SkillManager.Instance.AddSkill (skillid, p.Model, _targets.ToArray());
				s.Name = skillCmd.user_id + "PassiveSkill" + s.GetHashCode ();
                PlaySyncEffect(data);
            }
		} else {
			PlaySyncEffect (data);
		}
	}
	/// <summary>
	/// Children start only here, after this run's own entries have been processed.
	/// </summary>
	public void PlaySyncEffect(object param){
		
		List<pbFightEffect> effs = param as List<pbFightEffect>;
		FightCmdMgr.Instance.fightEffectMgr.SinglyDealEffects (effs);
		_finish = true;
		for (int i = 0; i < children.Count; i++) {
			children [i].Start ();
		}
	}
	public void Update(float delta){
		
	}
	public void Clear(){
		
	}
}
}
