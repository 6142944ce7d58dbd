using System;
using System.Runtime.Serialization.Formatters.Binary;
	/// <summary>
	/// Buff row. The four effect ids split between create/remove and regenerate create/remove.
	/// </summary>
	[System.Serializable]
	public class config_buff
	{
		///<summary>
		///ID
		///</summary>
		public int id ;
		///<summary>
		///存在回合时间
		///</summary>
		public int exist_round ;
		///<summary>
		///创建时效果ID
		///</summary>
		public int create_effect_id ;
		///<summary>
		///移除时效果ID
		///</summary>
		public int delete_effect_id ;
		///<summary>
		///regenerate时创建效果ID
		///</summary>
		public int reset_create_effect_id ;
		///<summary>
		///regenerate时移除效果ID
		///</summary>
		public int reset_delete_effect_id ;
		///<summary>
		///UI特效
		///</summary>
		public int ui_effect ;
		
}
