using System;
using System.Runtime.Serialization.Formatters.Binary;
	/// <summary>
	/// Row of the active skill table. cost_energy sets how many energy icons the tower screen
	/// shows.
	/// </summary>
	[System.Serializable]
	public class config_active_skill
	{
		///<summary>
		///激活技ID
		///</summary>
		public int id ;
		///<summary>
		///消耗能源
		///</summary>
		public int cost_energy ;
		///<summary>
		///effectionID
		///</summary>
		public int effection_id ;
		///<summary>
		///名称
		///</summary>
		public string name ;
		///<summary>
		///描述
		///</summary>
		public string des ;
		///<summary>
		///九段描述
		///</summary>
		public string niudan_des ;
		///<summary>
		///图标
		///</summary>
		public string icon ;
		///<summary>
		///脚本逻辑
		///</summary>
		public int routine_id ;
		///<summary>
		///是否可以同步技能表现
		///</summary>
		public int sync ;
		
}
