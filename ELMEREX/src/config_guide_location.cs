/*
 * Serializable guide-location row: id, type, path and offset string.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_guide_location {
	public int id;
	public int type;
	public string path;
	public string offset;
}
