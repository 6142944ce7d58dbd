/*
 * Serializable shop row: type, item and price arrays, purchase limits, required level id, and
 * discount with its start and end time arrays.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_fight_shop {
	public int id;
	public int type;
	public int[] item;
	public int[] price;
	public int max_num;
	public int single_times;
	public int level_id;
	public int discount;
	public int[] discount_start_time;
	public int[] discount_end_time;
}
