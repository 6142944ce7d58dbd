/*
 * An invitation to a room, naming the room by a 64-bit id, the user by an int id, and a nickname
 * string. Every field is optional and omitted while null, so a receiver checks null or the
 * Specified flags before reading. The room id is sent as a fixed eight-byte field, while the user
 * id is a varint.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbRoomInvite")]
	public class pbRoomInvite : IExtensible
	{
		private IExtension extensionObject;
		public pbRoomInvite() {}

		private ulong? _room_id;
		[ProtoMember(1, IsRequired = false, Name=@"room_id", DataFormat = DataFormat.FixedSize)]
		public ulong? room_id
		{
			get { return _room_id; }
			set { _room_id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool room_idSpecified
		{
			get { return _room_id != null; }
			set { if (value == (_room_id== null)) _room_id = value ? this.room_id : (ulong?)null; }
		}
		/// <summary>
		/// These private methods are found by name. ShouldSerializeroom_id keeps a null room id
		/// from being written, and Resetroom_id clears it through the Specified setter.
		/// </summary>
		private bool ShouldSerializeroom_id() { return room_idSpecified; }
		private void Resetroom_id() { room_idSpecified = false; }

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

		private string _nickname;
		[ProtoMember(3, IsRequired = false, Name=@"nickname", DataFormat = DataFormat.Default)]
		public string nickname
		{
			get { return _nickname; }
			set { _nickname = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool nicknameSpecified
		{
			get { return _nickname != null; }
			set { if (value == (_nickname== null)) _nickname = value ? this.nickname : (string)null; }
		}
		private bool ShouldSerializenickname() { return nicknameSpecified; }
		private void Resetnickname() { nicknameSpecified = false; }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
