using System;
using System.Runtime.Serialization.Formatters.Binary;
	/// <summary>
	/// Event prop row. type: 1 effect, 2 ground prop bound to an id, 3 green ground prop, 4
	/// triple-clear effect, 5 sound.
	/// </summary>
	[System.Serializable]
	public class config_event_prop
	{
		///<summary>
		///ID
		///</summary>
		public int id ;
		///<summary>
		///名称
		///</summary>
		public string name ;
		///<summary>
		///图标
		///</summary>
		public string icon ;
		///<summary>
		///道具资源
		///</summary>
		public string resource ;
		///<summary>
		///触发技能ID
		///</summary>
		public int trigger_skill_id ;
		///<summary>
		///触发效果
		///</summary>
		public string trigger_effect ;
		///<summary>
		///触发表现动画
		///</summary>
		public string trigger_animate ;
		///<summary>
		///触发条件
		///</summary>
		public string trigger ;
		///<summary>
		///触发条件参数
		///</summary>
		public string trigger_args ;
		///<summary>
		///触发方式1：事件触发
		///</summary>
		public int trigger_mode ;
		///<summary>
		///不存留回合数
		///</summary>
		public int invisible_exist ;
		///<summary>
		///三消效果道具ID
		///</summary>
		public int triplet_clear ;
		///<summary>
		///三消生成效果
		///</summary>
		public string triple_effect ;
		///<summary>
		///首次触发效果
		///</summary>
		public int overlap_effect ;
		///<summary>
		///音效ID
		///</summary>
		public int sound_id ;
		///<summary>
		///生成调用effectID(目标效果就近原则)
		///</summary>
		public string generate_effect ;
		///<summary>
		///生成调用事件表现动画(目标效果就近原则)
		///</summary>
		public string generate_animate ;
		///<summary>
		///类型：1特效，2绑定ID的地面道具3.绿色地面道具4.三消效果5.音效
		///</summary>
		public int type ;
		
}
