/*
 * Serializable sound row: id, name, full path, volume, loop flag, delay, and fade-in and fade-out
 * times.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_sound {
	public int ID;
	public string Name;
	public string FullPathName;
	public float Volume;
	public bool IsLoop;
	public float Delay;
	public float FadeInTime;
	public float FadeOutTime;
	
}
