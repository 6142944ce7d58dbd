/*
 * Serializable race row: name, icons, use flag and sort order.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_race {
	public int id;
	public string name;
	public string icon;
	public string icon_tex;
	public int is_use;
	public int sort;
}
