using System;
using System.Runtime.Serialization.Formatters.Binary;
	/// <summary>
	/// Board row. min and max bound the player count, and hot is 1 for a hot board and 0 otherwise.
	/// </summary>
	[System.Serializable]
	public class config_fight_board
	{
		///<summary>
		///论坛ID
		///</summary>
		public int id ;
		///<summary>
		///论坛描述
		///</summary>
		public string desc ;
		///<summary>
		///该论坛的最少人数
		///</summary>
		public int min ;
		///<summary>
		///该论坛的最大人数
		///</summary>
		public int max ;
		///<summary>
		///是否是热门论坛 0.不是热门 1.是热门
		///</summary>
		public int hot ;
		
}
