/*
 * Serializable tower row: icons and photos, tower model, main materials as an array plus single
 * normal and death material strings, and the death model. It also holds the attack effect and fire
 * point, attack, prepare and bomb sound ids, sort, fire ids, ballistic type, active skill, use
 * flag, unlock source and cost, and description.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ELMEREX;

[System.Serializable]
public class config_tower {
	public int id;
	public string icon;
	public string name;
	public string photo;
	public string small_photo;
	public string tower;
	public string[] main_materials;
	public string materials;
	public string materials_death;
	public string body_photo;
	public string death_tower_model;
	public string attack_effect;
	public float[] fire_point;
	public int attack_sound_id;
	public int prepare_attack_sound_id;
	public int bomb_sound_id;
	public int sort;
	public string[] fireId;
	public int ballistic;
	public string active_skill_fire_id;
	public int active_skill_id;
	public int is_use;
	public int from;
	public string from_desc;
	public int[] cost;
	public string des;

	[SerializeField]
	private List<string> _materials;

	public void OnBeforeSerialize () {

	}

	public void OnAfterDeserialize () {

	}
}
