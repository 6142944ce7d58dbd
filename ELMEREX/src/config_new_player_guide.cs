/*
 * Serializable guide step: group and pre/next ids chain steps, with condition, delay, type,
 * content and progress. Position, point and photo settings come in _p/_l pairs. It also holds the
 * UI path and system, rewards, mask, input and collider flags, sound, priority, action, entry and
 * guide ids, lifetime and tips.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_new_player_guide {
	public int id;
	public int group_id;
	public int pre_id;
	public int next_id;
	public string condition;
	public float delay_excute;
	public int guide_type;
	public string content;
	/// <summary>
	/// Coordinates are stored as plain float arrays rather than Unity vector types.
	/// </summary>
	public float[] position_p;
	public float[] position_l;
	public string point_pos_p;
	public string point_pos_l;
	public float[] photo_pos_p;
	public float[] photo_pos_l;
	public int progress;
	public int direction;
	public string ui_path;
	public string ui_system;
	public string rewards;
	public int[] mask;
	public int have_component;
	public int enable_collider;
	public int input_type;
	public string sound_param;
	public int priority;
	public string action;
	public int[] on_enter_fsid;
	public int[] on_guide_fsid;
	public float life_time;
	public string tips;
	
}
