using System;
using System.Runtime.Serialization.Formatters.Binary;
	/// <summary>
	/// Effect row with its trigger, target and argument string.
	/// </summary>
	[System.Serializable]
	public class config_event_effect
	{
		///<summary>
		///EFFECT_ID
		///</summary>
		public int id ;
		///<summary>
		///effect发生生条件
		///</summary>
		public string trigger ;
		///<summary>
		///effect作用于目标
		///</summary>
		public int target ;
		///<summary>
		///effect参数
		///</summary>
		public string effect_args ;
		
}
