using UnityEngine;
using System;
using ELMEREX;

/// <summary>
/// Level row; cur_need_exp is not checked against other rows here.
/// </summary>
[System.Serializable]
public class config_user_lv {
	public int lv;
	public int cur_need_exp;
	public int[][] rewards;
	public int[] unlocks_id;
}
