/*
 * Serializable theme row: name, transition and background music, dice, scene elements and scene,
 * item material and its offsets, effect offset, broken and normal cube assets, icon and
 * description.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_theme {
	public int id;
	public string name;
	public int transition_music;
	public int bg_music;
	public string dice;
	public string[] scene_elements;
	public string scene;
	public string item_material;
	public float item_pos_offset;
	public float item_height;
	public float effect_offset;
	public string[] broken_cube;
	public string normal_cube;
	public string icon;
	public string theme_des;
}
