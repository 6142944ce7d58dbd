using System;
using System.Runtime.Serialization.Formatters.Binary;
	/// <summary>
	/// Consumable item row. max_carry caps how many go into battle and max_bag caps how many are
	/// held.
	/// </summary>
	[System.Serializable]
	public class config_consume_prop
	{
		///<summary>
		///ID
		///</summary>
		public int id ;
		///<summary>
		///能带入战斗的最大数量
		///</summary>
		public int max_carry ;
		///<summary>
		///背包最大数量
		///</summary>
		public int max_bag ;
		///<summary>
		///名称
		///</summary>
		public string name ;
		///<summary>
		///描述
		///</summary>
		public string des ;
		///<summary>
		///特化可以携带数量
		///</summary>
		public string limit ;
		///<summary>
		///图标
		///</summary>
		public string icon ;
		
}
