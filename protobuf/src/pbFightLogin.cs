/*
 * A login to a fight link: the 64-bit fight id, sent as a fixed eight-byte field, and the user's
 * int id. Both are optional and omitted while null. The fight id has the same ulong type as
 * Fight.Id and pbEnterFight.id, so that value fits it unchanged.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbFightLogin")]
	public class pbFightLogin : IExtensible
	{
		private IExtension extensionObject;
		public pbFightLogin() {}

		private ulong? _fight_id;
		[ProtoMember(1, IsRequired = false, Name=@"fight_id", DataFormat = DataFormat.FixedSize)]
		public ulong? fight_id
		{
			get { return _fight_id; }
			set { _fight_id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool fight_idSpecified
		{
			get { return _fight_id != null; }
			// Setting false clears the fight id. Setting true does nothing unless the id is
			// already set, because it only reassigns the current value.
			set { if (value == (_fight_id== null)) _fight_id = value ? this.fight_id : (ulong?)null; }
		}
		private bool ShouldSerializefight_id() { return fight_idSpecified; }
		private void Resetfight_id() { fight_idSpecified = false; }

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

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
