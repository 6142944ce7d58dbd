/*
 * Serializable setup row for a themed fight: character ids, item and attribute strings for the
 * player and two AI sides, the cube item table, award, background sound and dice id. The jagged
 * cube_items is carried through item_list by the two serialization callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ELMEREX;

[System.Serializable]
public class config_fightinit : ISerializationCallbackReceiver {
	public int theme_id;
	public int[] self_character;
	public string self_item;
	public string self_attribute;
	public int[] ai1_character;
	public string ai1_item;
	public string ai1_attribute;
	public int[] ai2_character;
	public string ai2_item;
	public string ai2_attribute;
	public int[][] cube_items;
	public int[] award;
	public int bg_sound;
	public int dice_id;
	
	[SerializeField]
	private List<int> item_list;
	
	public void OnBeforeSerialize () {
		item_list = GameUtil.arr2List(cube_items);
		
	}
	
	public void OnAfterDeserialize () {
		cube_items = GameUtil.list2Arr(ref item_list);
		
	}
}
