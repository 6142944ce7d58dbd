/*
 * Serializable level row: condition, icon and its text, season starting ticket, daily task reward
 * and gift icon.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_fight_level {
	public int id;
	public int[] condition;
	public string ico;
	public string ico_des;
	public int season_init_ticket;
	public string season_daily_task_reward;
	public string gift_ico;
}
