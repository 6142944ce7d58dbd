using System;
using System.Runtime.Serialization.Formatters.Binary;
	/// <summary>
	/// Row mapping a numeric error code to a script-side name and a message.
	/// </summary>
	[System.Serializable]
	public class config_error_code
	{
		///<summary>
		///错误码
		///</summary>
		public int error_code ;
		///<summary>
		///脚本中定义
		///</summary>
		public string error_define ;
		///<summary>
		///描述
		///</summary>
		public string error_desc ;
		
}
