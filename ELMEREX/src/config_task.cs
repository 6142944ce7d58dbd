/*
 * Serializable task row: description, level range, type, time limit, condition, target and args
 * arrays, icon, and a jagged award table. The award table travels through award_list, filled by
 * GameUtil.arr2List and read back by GameUtil.list2Arr.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ELMEREX;

[System.Serializable]
public class config_task : ISerializationCallbackReceiver {
	public int id;
	public string desc;
	public int min_lv;
	public int max_lv;
	public int type;
	public int[] time_limit;
	public int[] condition;
	public int[] target;
	public int[] args;
	public int[][] award;
	public string ico;

	[SerializeField]
	private List<int> award_list;

	public void OnBeforeSerialize () {
		award_list = GameUtil.arr2List(award);
	}

	public void OnAfterDeserialize () {
		award = GameUtil.list2Arr(ref award_list);
	}
}
