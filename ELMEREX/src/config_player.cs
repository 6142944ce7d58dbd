/*
 * Serializable hero row: skin, icons, names, photos and models with a model position, effects,
 * sounds, sort, passive skill, use flag, race, unlock source and cost, description, and skin_ids
 * listing its skins.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_player {
	public int id;
	public int skin;
	public string icon;
	public string name;
	public string photo;
	public string photo_model;
	public string photo_model_main;
	public string small_photo;
	/// <summary>
	/// The model position is a plain float array rather than a vector type.
	/// </summary>
	public float[] photo_model_pos;
	public string body_photo;
	public string disappear_eff;
	public string death_soul;
	public int walk_sound_id;
	public int[] emoji_sound_id;
	public int sort;
	public int passive_skill_id;
	public string passive_skill_fire_id;
	public int is_use;
	public int race;
	public int from;
	public string from_desc;
	public int[] cost;
	public string des;
	public int[] skin_ids;

}
