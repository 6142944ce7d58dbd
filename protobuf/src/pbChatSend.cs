/*
 * Protobuf-net message for sending chat: an optional user_id as field 1 and optional content as
 * field 2, each a nullable value that is serialized only when it is not null.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbChatSend")]
	public class pbChatSend : IExtensible
	{
		private IExtension extensionObject;
		public pbChatSend() {}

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
			// With user_id 7, false resets it to null and true keeps 7; with user_id null, neither
			// assignment gives it a value.
			set { if (value == (_user_id== null)) _user_id = value ? this.user_id : (int?)null; }
		}
		/// <summary>
		/// protobuf-net finds this private method by its name and skips field 1 while it returns
		/// false.
		/// </summary>
		private bool ShouldSerializeuser_id() { return user_idSpecified; }
		private void Resetuser_id() { user_idSpecified = false; }

		private string _content;
		[ProtoMember(2, IsRequired = false, Name=@"content", DataFormat = DataFormat.Default)]
		public string content
		{
			get { return _content; }
			set { _content = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool contentSpecified
		{
			get { return _content != null; }
			// Setting contentSpecified to false has the same effect as assigning null to content
			// directly.
			set { if (value == (_content== null)) _content = value ? this.content : (string)null; }
		}
		private bool ShouldSerializecontent() { return contentSpecified; }
		private void Resetcontent() { contentSpecified = false; }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
