/*
 * Serializable buff row: rounds it lasts, effect id, name, description and icon.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_skill_buff {
	public int id;
	public int exist_round;
	public int effection_id;
	public string name;
	public string des;
	public string icon;
}
