/*
 * A chat line in a room: the sender's user id and the message text, both optional and left off the
 * wire while null. The text is a length-delimited UTF-8 string, so its size on the wire grows with
 * its encoded bytes rather than its character count.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbRoomChat")]
	public class pbRoomChat : IExtensible
	{
		private IExtension extensionObject;
		public pbRoomChat() {}

		private int? _user_id;
		[ProtoMember(1, IsRequired = false, Name=@"user_id", DataFormat = DataFormat.TwosComplement)]
		public int? user_id
		{
			get { return _user_id; }
			set { _user_id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool user_idSpecified
		{
			get { return _user_id != null; }
			set { if (value == (_user_id== null)) _user_id = value ? this.user_id : (int?)null; }
		}
		private bool ShouldSerializeuser_id() { return user_idSpecified; }
		private void Resetuser_id() { user_idSpecified = false; }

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
			// Setting false drops the text. An empty string still counts as present and is sent,
			// since only null marks it absent.
			set { if (value == (_msg== null)) _msg = value ? this.msg : (string)null; }
		}
		private bool ShouldSerializemsg() { return msgSpecified; }
		private void Resetmsg() { msgSpecified = false; }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
