/*
 * Serializable season row: prepare, start, result and close time arrays, themes, and banner, logo
 * and rule strings.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_fight_season {
	public int id;
	public int[] prepare_time;
	public int[] start_time;
	public int[] result_time;
	public int[] close_time;
	public int[] theme;
	public string season_banner;
	public string season_logo;
	public string season_rule;
}
