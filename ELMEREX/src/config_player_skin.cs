/*
 * Serializable skin row for a hero: model and materials, passive skill, music, icon, source text
 * and mount. buf_skills is a List<int>, which Unity serializes directly, so it needs no callbacks.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_player_skin {
	public int id;
	public int hero_id;
	public string name;
	public string model;
	public string[] main_materials;
	public string[] materials;
	public int passive_skill_id;
	public string passive_skill_fire_id;
	public string music;
	public string icon;
	public string from_desc;
	public string mount;
	public System.Collections.Generic.List<int> buf_skills;
}
