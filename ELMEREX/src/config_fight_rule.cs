/*
 * Serializable battle-rule row: time, visibility flags, HP, attack, heal and shield values and
 * limits, player, race, tower and dice limits, item limits and randomness, theme and theme limits,
 * skill toggles, robot, and event and prop clear settings.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ELMEREX;

[System.Serializable]
public class config_fight_rule : ISerializationCallbackReceiver {
	public int id;
	public int sub_id;
	public int time;
	public int item_visual;
	public int hp_visual;
	public int hp_limit;
	public int ack_num;
	public int heal_num;
	public int shield_num;
	public int shield_limit;
	public int player_limit;
	public int race_limit;
	public int tower_limit;
	public int dice_limit;
	public int[][] item_limit;
	public int item_rand;
	public int theme;
	public int[] theme_limit;
	public int act_skill;
	public int pass_skill;
	public int robot;
	public int event_clear;
	public int prop_clear;
	
	/// <summary>
	/// item_limit is jagged, which Unity will not serialize; it round-trips through item_limit_list
	/// via the two callbacks.
	/// </summary>
	[SerializeField]
	private List<int> item_limit_list;
	
	/// <summary>
	/// Runs before Unity writes the object, so the list always reflects the current item_limit.
	/// </summary>
	public void OnBeforeSerialize () {
		item_limit_list = GameUtil.arr2List(item_limit);
		
	}
	
	/// <summary>
	/// Runs after Unity has filled item_limit_list, and rebuilds item_limit from it.
	/// </summary>
	public void OnAfterDeserialize () {
		item_limit = GameUtil.list2Arr(ref item_limit_list);
		
	}
}
