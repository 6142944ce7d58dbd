using System;
using System.Runtime.Serialization.Formatters.Binary;
	/// <summary>
	/// Event group row. event_id_list is kept as one string.
	/// </summary>
	[System.Serializable]
	public class config_event_group
	{
		///<summary>
		///组ID,1000以下的ID保留给场景配置表
		///</summary>
		public int id ;
		///<summary>
		///样本
		///</summary>
		public string event_id_list ;
		
}
