/*
 * Serializable item row: type, name, icons, max count, message, buffs and model.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_item {
	public int id;
	public int type;
	public string name;
	public string icon;
	public string big_icon;
	public int max;
	public string message;
	public string buffs;
	public string model;
}
