/*
 * Serializable level layout row: character, tower, item table and attributes for the player and
 * two AI sides, plus a cube items string. There are no dice or chaining fields here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ELMEREX;

[System.Serializable]
public class config_level_set_info : ISerializationCallbackReceiver {
	public int id;
	public int self_character;
	public int self_tower;
	public int[][] self_item;
	public string self_attribute;
	public string cube_items;
	public int ai1_character;
	public int ai1_tower;
	public int[][] ai1_item;
	public string ai1_attribute;
	public int ai2_character;
	public int ai2_tower;
	public int[][] ai2_item;
	public string ai2_attribute;
	
	[SerializeField]
	private List<int> self_item_list;
	[SerializeField]
	private List<int> ai1_item_list;
	[SerializeField]
	private List<int> ai2_item_list;
	
	/// <summary>
	/// The three jagged item tables become flat lists through GameUtil.arr2List. OnAfterDeserialize
	/// rebuilds them in the same three pairings.
	/// </summary>
	public void OnBeforeSerialize () {
		self_item_list = GameUtil.arr2List(self_item);
		ai1_item_list = GameUtil.arr2List(ai1_item);
		ai2_item_list = GameUtil.arr2List(ai2_item);
		
	}
	
	public void OnAfterDeserialize () {
		self_item = GameUtil.list2Arr(ref self_item_list);
		ai1_item = GameUtil.list2Arr(ref ai1_item_list);
		ai2_item = GameUtil.list2Arr(ref ai2_item_list);
		
	}
}
