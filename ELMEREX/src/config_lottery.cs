/*
 * Serializable lottery row: reward id and effect name.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_lottery {
	public int reward;
	public string effect;
}
