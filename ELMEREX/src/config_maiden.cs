/*
 * Serializable row of condition-driven content: text, animation, close-on-click flag, link and its
 * name, sound and priority.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_maiden {
	public int id;
	public string desc;
	public string condition;
	public string content;
	public string anim;
	public int click_close;
	public string link;
	public string link_name;
	public int sound;
	public int priority;
}
