using UnityEngine;
using System.Collections.Generic;
using System;
using ELMEREX;

/// <summary>
/// Level row; cur_need_exp is not checked against other rows here.
/// </summary>
[System.Serializable]
public class config_user_lv : ISerializationCallbackReceiver {
	public int lv;
	public int cur_need_exp;
	public int[][] rewards;
	public int[] unlocks_id;
	
	/// <summary>
	/// rewards is jagged, which Unity will not serialize; it round-trips through rewards_list via
	/// the two callbacks.
	/// </summary>
	[SerializeField]
	private List<int> rewards_list;
	
	public void OnBeforeSerialize () {
		rewards_list = GameUtil.arr2List(rewards);
		
	}
	
	public void OnAfterDeserialize () {
		rewards = GameUtil.list2Arr(ref rewards_list);
		
	}
}
