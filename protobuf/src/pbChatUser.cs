/*
 * Protobuf-net message describing one chat user through eight optional fields numbered 1 to 8:
 * user_id, nickname, lv, relation, online_state, battle_state, battle_type and season_score. Every
 * field follows the same pattern: a nullable backing value, a Specified flag that is true when the
 * value is non-null, and ShouldSerialize and Reset methods that protobuf-net finds by name to skip
 * or clear unset fields.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbChatUser")]
	public class pbChatUser : IExtensible
	{
		/// <summary>
		/// Field numbers read from the wire that this contract doesn't declare are stored here
		/// rather than dropped.
		/// </summary>
		private IExtension extensionObject;
		public pbChatUser() {}

		private int? _user_id;
		/// <summary>
		/// On the wire each value is identified by its field number, not by member order or name,
		/// so these numbers must stay stable.
		/// </summary>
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
			// A user_id of 0 still counts as set, because the test is against null; only false
			// clears it.
			set { if (value == (_user_id== null)) _user_id = value ? this.user_id : (int?)null; }
		}
		private bool ShouldSerializeuser_id() { return user_idSpecified; }
		private void Resetuser_id() { user_idSpecified = false; }

		private string _nickname;
		/// <summary>
		/// Strings are written length-prefixed as UTF-8; an empty nickname is non-null and so is
		/// still sent.
		/// </summary>
		[ProtoMember(2, IsRequired = false, Name=@"nickname", DataFormat = DataFormat.Default)]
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
			// A nickname is cleared only by passing false here or by assigning null to it.
			set { if (value == (_nickname== null)) _nickname = value ? this.nickname : (string)null; }
		}
		private bool ShouldSerializenickname() { return nicknameSpecified; }
		private void Resetnickname() { nicknameSpecified = false; }

		private int? _lv;
		/// <summary>
		/// An lv of 0 is distinct from an absent lv; readers see null when the sender omitted field
		/// 3.
		/// </summary>
		[ProtoMember(3, IsRequired = false, Name=@"lv", DataFormat = DataFormat.TwosComplement)]
		public int? lv
		{
			get { return _lv; }
			set { _lv = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool lvSpecified
		{
			get { return _lv != null; }
			set { if (value == (_lv== null)) _lv = value ? this.lv : (int?)null; }
		}
		private bool ShouldSerializelv() { return lvSpecified; }
		private void Resetlv() { lvSpecified = false; }

		private int? _relation;
		/// <summary>
		/// Like the other integers here, a negative relation is encoded as a ten-byte varint under
		/// TwosComplement.
		/// </summary>
		[ProtoMember(4, IsRequired = false, Name=@"relation", DataFormat = DataFormat.TwosComplement)]
		public int? relation
		{
			get { return _relation; }
			set { _relation = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool relationSpecified
		{
			get { return _relation != null; }
			set { if (value == (_relation== null)) _relation = value ? this.relation : (int?)null; }
		}
		private bool ShouldSerializerelation() { return relationSpecified; }
		/// <summary>
		/// Resetrelation goes through the Specified setter, which sets the field to null when it
		/// holds a value.
		/// </summary>
		private void Resetrelation() { relationSpecified = false; }

		private int? _online_state;
		[ProtoMember(5, IsRequired = false, Name=@"online_state", DataFormat = DataFormat.TwosComplement)]
		public int? online_state
		{
			get { return _online_state; }
			set { _online_state = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool online_stateSpecified
		{
			get { return _online_state != null; }
			set { if (value == (_online_state== null)) _online_state = value ? this.online_state : (int?)null; }
		}
		private bool ShouldSerializeonline_state() { return online_stateSpecified; }
		private void Resetonline_state() { online_stateSpecified = false; }

		private int? _battle_state;
		/// <summary>
		/// battle_state and battle_type are independent fields 6 and 7; setting one never touches
		/// the other.
		/// </summary>
		[ProtoMember(6, IsRequired = false, Name=@"battle_state", DataFormat = DataFormat.TwosComplement)]
		public int? battle_state
		{
			get { return _battle_state; }
			set { _battle_state = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool battle_stateSpecified
		{
			get { return _battle_state != null; }
			set { if (value == (_battle_state== null)) _battle_state = value ? this.battle_state : (int?)null; }
		}
		private bool ShouldSerializebattle_state() { return battle_stateSpecified; }
		private void Resetbattle_state() { battle_stateSpecified = false; }

		private int? _battle_type;
		[ProtoMember(7, IsRequired = false, Name=@"battle_type", DataFormat = DataFormat.TwosComplement)]
		public int? battle_type
		{
			get { return _battle_type; }
			set { _battle_type = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool battle_typeSpecified
		{
			get { return _battle_type != null; }
			set { if (value == (_battle_type== null)) _battle_type = value ? this.battle_type : (int?)null; }
		}
		private bool ShouldSerializebattle_type() { return battle_typeSpecified; }
		private void Resetbattle_type() { battle_typeSpecified = false; }

		private int? _season_score;
		[ProtoMember(8, IsRequired = false, Name=@"season_score", DataFormat = DataFormat.TwosComplement)]
		public int? season_score
		{
			get { return _season_score; }
			set { _season_score = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool season_scoreSpecified
		{
			get { return _season_score != null; }
			// Assigning true to season_scoreSpecified while season_score is null leaves it null;
			// to give it a value, set season_score itself.
			set { if (value == (_season_score== null)) _season_score = value ? this.season_score : (int?)null; }
		}
		private bool ShouldSerializeseason_score() { return season_scoreSpecified; }
		private void Resetseason_score() { season_scoreSpecified = false; }

		/// <summary>
		/// This is an explicit interface implementation, so the method is reachable only through an
		/// IExtensible reference.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
