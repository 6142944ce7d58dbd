/*
 * Serializable dice row: names, image and model paths, materials, sort and use flags, unlock
 * source and cost, throw sound, face points and their weights. The jagged point_weight is
 * converted into _list by GameUtil.arr2List before serialization and rebuilt by GameUtil.list2Arr
 * afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ELMEREX;

[System.Serializable]
public class config_fight_dice : ISerializationCallbackReceiver {
	public int id;
	public string icon;
	public string name;
	public string photo;
	public string small_photo;
	public string body_photo;
	public string model;
	public string[] main_materials;
	public int sort;
	public int is_use;
	public int from;
	public string from_desc;
	public int[] cost;
	public string throw_sound;
	public int[] points;
	public int[][] point_weight;
	public string des;
	
	[SerializeField]
	private List<int> _list;
	
	public void OnBeforeSerialize () {
		_list = GameUtil.arr2List(point_weight);
		
	}
	
	public void OnAfterDeserialize () {
		point_weight = GameUtil.list2Arr(ref _list);
		
	}
}
