/*
 * The answer to a fight login: an optional int result code and an optional message string, each
 * absent while null. A present but empty string is still written, as a zero-length field, because
 * presence is judged by null only.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbFightLoginAck")]
	public class pbFightLoginAck : IExtensible
	{
		private IExtension extensionObject;
		public pbFightLoginAck() {}

		private int? _ret;
		/// <summary>
		/// The result is written as a varint. A zero value is still sent when set, because
		/// ShouldSerializeret checks only for null, not for the default.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name=@"ret", DataFormat = DataFormat.TwosComplement)]
		public int? ret
		{
			get { return _ret; }
			set { _ret = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool retSpecified
		{
			get { return _ret != null; }
			set { if (value == (_ret== null)) _ret = value ? this.ret : (int?)null; }
		}
		private bool ShouldSerializeret() { return retSpecified; }
		private void Resetret() { retSpecified = false; }

		private string _msg;
		[ProtoMember(2, IsRequired = false, Name=@"msg", DataFormat = DataFormat.Default)]
		public string msg
		{
			get { return _msg; }
			set { _msg = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool msgSpecified
		{
			get { return _msg != null; }
			set { if (value == (_msg== null)) _msg = value ? this.msg : (string)null; }
		}
		private bool ShouldSerializemsg() { return msgSpecified; }
		private void Resetmsg() { msgSpecified = false; }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
