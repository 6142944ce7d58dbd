using UnityEngine;
using System;
using ELMEREX;

/// <summary>
/// Plain row of battle limits; nothing here checks that any value lies in a range.
/// </summary>
[System.Serializable]
public class config_fight_rule {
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
}
