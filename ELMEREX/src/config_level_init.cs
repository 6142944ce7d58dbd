/*
 * Serializable level setup row: chapter and level text, next_id chaining to the following level,
 * theme and sound, and for the player and two AI sides a character, tower, dice, item table and
 * attribute string. It also holds the dice range, cube items, start trigger and award. The three
 * jagged item tables round-trip through three private lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ELMEREX;

[System.Serializable]
public class config_level_init : ISerializationCallbackReceiver {
	public int id;
	public int next_id;
	public int chapter;
	public string chapters_des;
	public string level_des;
	public string target_des;
	public int theme_id;
	public int bg_sound;
	public int self_character;
	public int self_tower;
	public int self_dice;
	public int[] dice_num_range;
	public int[][] self_item;
	public string self_attribute;
	public string cube_items;
	public int init_trigger;
	public int ai1_character;
	public int ai1_tower;
	public int ai1_dice;
	public int[][] ai1_item;
	public string ai1_attribute;
	public int ai2_character;
	public int ai2_tower;
	public int ai2_dice;
	public int[][] ai2_item;
	public string ai2_attribute;
	public int[] award;

	[SerializeField]
	private List<int> self_item_list;
	[SerializeField]
	private List<int> ai1_item_list;
	[SerializeField]
	private List<int> ai2_item_list;

	/// <summary>
	/// Each table is converted independently. A new jagged field needs its own list plus lines in
	/// both callbacks, or Unity will drop it.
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
