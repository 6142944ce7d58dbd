using System;
using System.Runtime.Serialization.Formatters.Binary;
	/// <summary>
	/// Emoji row. type is 1 dialogue, 2 emoji, 3 private chat.
	/// </summary>
	[System.Serializable]
	public class config_emoji
	{
		///<summary>
		///ID
		///</summary>
		public int id ;
		///<summary>
		///表情类型1:对话体2:表情3:私聊
		///</summary>
		public int type ;
		///<summary>
		///资源名
		///</summary>
		public string emoji_name ;
		///<summary>
		///音效
		///</summary>
		public int sound ;
		
}
