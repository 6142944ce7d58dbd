/*
 * Serializable scripted fight step: acting player, command id and parameter, target, command
 * effects and wait time. The jagged cmd_effect goes through cmd_list in the callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ELMEREX;

[System.Serializable]
public class config_fightstep : ISerializationCallbackReceiver {
	public int id;
	public int act_player;
	public int cmd_id;
	public string cmd_param;
	public int target_id;
	public int[][] cmd_effect;
	public int wait_time;
	
	[SerializeField]
	private List<int> cmd_list;
	
	public void OnBeforeSerialize () {
		cmd_list = GameUtil.arr2List(cmd_effect);
		
	}
	
	public void OnAfterDeserialize () {
		cmd_effect = GameUtil.list2Arr(ref cmd_list);
		
	}
}
