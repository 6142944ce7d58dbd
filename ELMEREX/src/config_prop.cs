/*
 * Serializable prop row: names, icons, resource, count limits, several weight values for random
 * placement, and select, use and triple effect names.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_prop{
	public int id;
	public string name;
	public string des;
	public string icon;
	public string big_icon;
	public string select_big_icon;
	public string think_icon;
	public string res;
	public int init_max_num;
	public int radio;
	public int rand_max;
	public int bring_max;
	public int bag_max;
	public int base_weight;
	public int all_square_max_num;
	public int overflow_weight;
	public int origin_reduce_weight;
	public int triplet_weight;
	public string select_effect;
	public string use_effect;
	public string triple_effect;
}
