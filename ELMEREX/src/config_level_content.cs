/*
 * Serializable trigger row: condition names with parameters and their logic, a result function
 * with parameters, flags, event types, prerequisite triggers, relations and pass ids.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_level_content {
	public int id;
	public string[] conditions;
	public string[] condition_param;
	public int condition_logic;
	public string result_func;
	public string[] result_param;
	public int auto;
	public int once;
	public int[] event_type;
	public int[] pre_trigger;
	public int globle;
	public int[] relations;
	public int[] pass_id;
}
