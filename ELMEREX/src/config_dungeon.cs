using System;
using System.Runtime.Serialization.Formatters.Binary;
	/// <summary>
	/// Dungeon row. next_id links dungeons into a chain.
	/// </summary>
	[System.Serializable]
	public class config_dungeon
	{
		///<summary>
		///副本ID
		///</summary>
		public int id ;
		///<summary>
		///下一个副本ID
		///</summary>
		public int next_id ;
		///<summary>
		///描述
		///</summary>
		public string desc ;
		///<summary>
		///移动控制器
		///</summary>
		public string go_ctl ;
		
}
