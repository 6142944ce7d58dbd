/*
 * Protobuf-net message with two optional integers, type as field 1 and user_id as field 2, each
 * written only when its nullable backing field holds a value.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbChatBan")]
	public class pbChatBan : IExtensible
	{
		private IExtension extensionObject;
		public pbChatBan() {}

		private int? _type;
		/// <summary>
		/// TwosComplement writes a plain int32 varint, so a negative value takes ten bytes on the
		/// wire.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
		public int? type
		{
			get { return _type; }
			set { _type = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool typeSpecified
		{
			get { return _type != null; }
			// If type is 3, assigning false makes it null; assigning true while it is null changes
			// nothing.
			set { if (value == (_type== null)) _type = value ? this.type : (int?)null; }
		}
		private bool ShouldSerializetype() { return typeSpecified; }
		private void Resettype() { typeSpecified = false; }

		private int? _user_id;
		[ProtoMember(2, IsRequired = false, Name=@"user_id", DataFormat = DataFormat.TwosComplement)]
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

		/// <summary>
		/// Fields with numbers this contract doesn't declare are kept in extensionObject, which is
		/// created only when createIfMissing is true.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
