using System;
using System.Runtime.Serialization.Formatters.Binary;
	/// <summary>
	/// Round row linking a theme id to a group condition string.
	/// </summary>
	[System.Serializable]
	public class config_event_group_round
	{
		///<summary>
		///分组轮次ID
		///</summary>
		public int id ;
		///<summary>
		///主题ID
		///</summary>
		public int theme_id ;
		///<summary>
		///触发条件
		///</summary>
		public string event_group_condition ;
		
}
