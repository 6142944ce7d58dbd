/*
 * Serializable reward row: sub id, name, icon, entry condition and cost, radio value and three
 * award strings. The jagged enter_cost is stored in enter_cost_list, filled by GameUtil.arr2List
 * before serialization and rebuilt by GameUtil.list2Arr after.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ELMEREX;

[System.Serializable]
public class config_fight_reward : ISerializationCallbackReceiver {
	public int id;
	public int sub_id;
	public string name;
	public string icon;
	public string enter_condition;
	public int[][] enter_cost;
	public int radio;
	public string award_1;
	public string award_2;
	public string award_3;
	
	[SerializeField]
	private List<int> enter_cost_list;
	
	public void OnBeforeSerialize () {
		enter_cost_list = GameUtil.arr2List(enter_cost);
		
	}
	
	public void OnAfterDeserialize () {
		enter_cost = GameUtil.list2Arr(ref enter_cost_list);
		
	}
}
