/*
 * Serializable unlock row: id, comment, condition and description.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_unlock {
	public int id;
	public string comment;
	public string condition;
	public string des;
}
