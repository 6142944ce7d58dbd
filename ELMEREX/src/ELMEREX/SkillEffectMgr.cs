/*
 * Lazily created singleton that holds every PassiveEffect made through CreateEffect. Update calls
 * Update on started effects and removes finished ones, advancing the index only when nothing was
 * removed.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace ELMEREX
{
public class SkillEffectMgr{
	private List<PassiveEffect> _allEffects = new List<PassiveEffect>();
	private static SkillEffectMgr _instance = null;

	public static SkillEffectMgr Instance{
		get{ 
			if (_instance == null) {
			
				_instance = new SkillEffectMgr ();
			}
			return _instance;
		}
	}

	public void Update(float delta){
		for (int i = 0; i < _allEffects.Count; ) {
			if (_allEffects [i].isStart) {
				_allEffects [i].Update (delta);
			}
			if (_allEffects [i].isFinish) {
				_allEffects.RemoveAt (i);
			} else {
			    i++;
			}
		}
	}

	public PassiveEffect CreateEffect(int uid){
		PassiveEffect pe = new PassiveEffect (uid);
		_allEffects.Add (pe);
		return pe;
	}
}
}
