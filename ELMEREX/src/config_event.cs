using System;
using System.Runtime.Serialization.Formatters.Binary;
	/// <summary>
	/// Event row. mutex_type_list joins types with "#". tips: 0 none, 1 start, 2 end, 3 both.
	/// </summary>
	[System.Serializable]
	public class config_event
	{
		///<summary>
		///事件id
		///</summary>
		public int id ;
		///<summary>
		///发生生条件
		///</summary>
		public string trigger ;
		///<summary>
		///触发条件标识值
		///</summary>
		public int trigger_sign ;
		///<summary>
		///触发条件条件参数
		///</summary>
		public string trigger_args ;
		///<summary>
		///触发概率
		///</summary>
		public int effection_id ;
		///<summary>
		///存留回合数
		///</summary>
		public int exist_round ;
		///<summary>
		///类型（对应UI）
		///</summary>
		public int type ;
		///<summary>
		///互斥类型（可以放在同一轮的不同类型事件，用#连接）
		///</summary>
		public string mutex_type_list ;
		///<summary>
		///图标
		///</summary>
		public string icon ;
		///<summary>
		///描述
		///</summary>
		public string dec ;
		///<summary>
		///标题
		///</summary>
		public string event_title ;
		///<summary>
		///是否是一次性事件
		///</summary>
		public int disposable ;
		///<summary>
		///浮窗提示（0：不提示；1：开始；2：结束；3：开始结束都提示）
		///</summary>
		public int tips ;
		///<summary>
		///脚本逻辑
		///</summary>
		public int routine_id ;
		///<summary>
		///是否可以同步技能表现
		///</summary>
		public int sync ;
		///<summary>
		///开启等级
		///</summary>
		public int open_lv ;
		///<summary>
		///事件执行起始延迟时间
		///</summary>
		public int user_pre_delay ;
		///<summary>
		///使用场景(0/nil:全部;1:不在云/不在濒临云/不在境外;101:风车;102:龙卷风;103:沙尘暴;104：彩虹桥;200:当前场景)
		///</summary>
		public int use_scene ;
		///<summary>
		///组别详见【5.时间组表】
		///</summary>
		public int exclusive_events ;
		///<summary>
		///在配置文件中的位置, 可以有相同顺序.
		///</summary>
		public int sort ;
		
}
