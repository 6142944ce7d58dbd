/*
 * Serializable passive skill row: cooldown rounds, function name and argument string, text fields,
 * icon, routine id, sync flag and headres.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_passive_skill {
	public int id;
	public int cd_round;
	public string skill_func;
	public string skill_func_args;	
	public string name;
	public string des;
	public string niudan_des;
	public string icon;
	public int routine_id;
	public int sync;
	public string headres;
}
