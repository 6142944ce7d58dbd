/*
 * Holds one row of game-wide constants loaded through Unity serialization. Unity's serializer
 * cannot store jagged arrays, so prop_limit and goods_cell_cost are flattened into private lists
 * before serialization and rebuilt after deserialization through GameUtil helpers. The max_min
 * setting stays a JSON string and is parsed into ELMEREX.max_min on first access.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[System.Serializable]
public class config_constant : ISerializationCallbackReceiver
{	
    ///<summary>
    ///语言
    ///</summary>
    public string languages ;
    ///<summary>
    ///cube库存初始值
    ///</summary>
    public string prop_init_pool ;
    ///<summary>
    ///游戏开始读表时间
    ///</summary>
    public int ready_countdown ;
    ///<summary>
    ///游戏配置
    ///</summary>
    public string max_min ;
    public int role_pre_over_countdown ;
    public int fight_goods_max ;
    public int transition_countdown ;
    public int loading_deadline_countdown ;
    public float rot_speed ;
    public float rot_threshold ;
    public float rot_start_threshold ;
    public float confirm_speed ;
    public int rot_sample_count ;
    public int user_pre_delay ;
    public int rot_error_factor ;
    public int max_shield ;
    public int[] prop_change_cost ;
    /// <summary>
    /// Jagged, so it is persisted only through prop_limit_list.
    /// </summary>
    public int[][] prop_limit ;
    public int prop_default_count ;
    public int[] change_name_cost ;
    public int cube_auto_repair_round ;
    public int follow_max ;
    public int expression_send_interval ;
    public int chat_max ;
    public int message_max ;
    public int message_time_codition ;
    public int[] gacha_cost ;
    public string[] gacha_role_skin ;
    public string[] gacha_tower_skin ;
    public string[] gacha_dice_skin ;
    public int info_des_max ;
    public int info_name_max ;
    public int[] lottery_cost ;
    public int lottery_special_count ;
    public int init_goods_cell ;
    public int[][] goods_cell_cost ;
    /// <summary>
    /// Serialized mirror of prop_limit, written in OnBeforeSerialize and read back in
    /// OnAfterDeserialize.
    /// </summary>
    [SerializeField]
    private List<int> prop_limit_list ;
    [SerializeField]
    private List<int> goods_cell_cost_list ;
	///<summary>
	/// 游戏配置
	///</summary>
	[NonSerialized]
	private ELMEREX.max_min _game_max_min ;
	/// <summary>
	/// Parses max_min on first access and then returns the cached object, so later changes to the
	/// string are not reflected.
	/// </summary>
	public ELMEREX.max_min game_max_min {
		get {
            if (_game_max_min == null) {
                _game_max_min = JsonUtility.FromJson<ELMEREX.max_min>(max_min);
            }
            return _game_max_min;
		}
	}
	///<summary>
	/// 使用方式：1.调用OnBeforeSerialize()保存List
	/// </summary>
	public void OnBeforeSerialize()
	{
		// Unity calls this before serializing, so the flat lists must be refreshed here from the
		// jagged arrays.
		prop_limit_list = GameUtil.arr2List(prop_limit) ;
		goods_cell_cost_list = GameUtil.arr2List(goods_cell_cost) ;
	}

	///<summary>
	/// 使用方式：2.调用OnAfterDeserialize()读取List
	/// </summary>
	public void OnAfterDeserialize()
	{
		// Restores the jagged arrays from the lists that Unity has just filled. The lists are
		// passed by reference to the helper.
		prop_limit = GameUtil.list2Arr(ref prop_limit_list) ;
		goods_cell_cost = GameUtil.list2Arr(ref goods_cell_cost_list) ;
    }
}
