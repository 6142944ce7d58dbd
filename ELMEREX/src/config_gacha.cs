/*
 * Serializable gacha row: id, comment, weight, level and sort.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_gacha {
	public int id;
	public string comment;
	public int weight;
	public int lv;
	public int sort;
}
