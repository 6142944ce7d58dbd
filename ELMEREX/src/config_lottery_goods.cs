/*
 * Serializable lottery goods row: id and icon.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_lottery_goods {
	public int id;
	public string icon;
}
