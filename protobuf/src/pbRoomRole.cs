/*
 * One player's seat in a room: an int id, a nickname, ready and score values, hero, tower and dice
 * ids, and a repeated list of goods ids. Each of the seven scalar fields is nullable and written
 * only while non-null, through the ShouldSerialize and Reset pair beside it. The goods list always
 * exists and starts empty. Field numbers 1 to 8 set the wire layout, so renumbering breaks
 * decoding by the other end, while renaming a property does not.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbRoomRole")]
	public class pbRoomRole : IExtensible
	{
		/// <summary>
		/// Holds unknown fields met while decoding, so they are written back out when this object
		/// is serialized again. It is created only on demand.
		/// </summary>
		private IExtension extensionObject;
		public pbRoomRole() {}

		private int? _id;
		[ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = DataFormat.TwosComplement)]
		public int? id
		{
			get { return _id; }
			set { _id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool idSpecified
		{
			get { return _id != null; }
			// Presence follows from null alone. False clears the id, and true only keeps an
			// existing value, so to mark the id present, assign a number.
			set { if (value == (_id== null)) _id = value ? this.id : (int?)null; }
		}
		private bool ShouldSerializeid() { return idSpecified; }
		private void Resetid() { idSpecified = false; }

		private string _nickname;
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
			set { if (value == (_nickname== null)) _nickname = value ? this.nickname : (string)null; }
		}
		private bool ShouldSerializenickname() { return nicknameSpecified; }
		private void Resetnickname() { nicknameSpecified = false; }

		private int? _ready;
		/// <summary>
		/// Ready is an int, not a bool, and carries whatever number is assigned. Zero is sent when
		/// set, since only null leaves the field out.
		/// </summary>
		[ProtoMember(3, IsRequired = false, Name=@"ready", DataFormat = DataFormat.TwosComplement)]
		public int? ready
		{
			get { return _ready; }
			set { _ready = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool readySpecified
		{
			get { return _ready != null; }
			set { if (value == (_ready== null)) _ready = value ? this.ready : (int?)null; }
		}
		private bool ShouldSerializeready() { return readySpecified; }
		private void Resetready() { readySpecified = false; }

		private int? _score;
		/// <summary>
		/// The int type allows negative scores, but as TwosComplement varints they take ten bytes
		/// each on the wire.
		/// </summary>
		[ProtoMember(4, IsRequired = false, Name=@"score", DataFormat = DataFormat.TwosComplement)]
		public int? score
		{
			get { return _score; }
			set { _score = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool scoreSpecified
		{
			get { return _score != null; }
			set { if (value == (_score== null)) _score = value ? this.score : (int?)null; }
		}
		private bool ShouldSerializescore() { return scoreSpecified; }
		private void Resetscore() { scoreSpecified = false; }

		private int? _hero_id;
		/// <summary>
		/// The hero, tower and dice ids below follow the same pattern: varint ints, sent only while
		/// non-null, with nothing here checking them against any table.
		/// </summary>
		[ProtoMember(5, IsRequired = false, Name=@"hero_id", DataFormat = DataFormat.TwosComplement)]
		public int? hero_id
		{
			get { return _hero_id; }
			set { _hero_id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool hero_idSpecified
		{
			get { return _hero_id != null; }
			set { if (value == (_hero_id== null)) _hero_id = value ? this.hero_id : (int?)null; }
		}
		private bool ShouldSerializehero_id() { return hero_idSpecified; }
		private void Resethero_id() { hero_idSpecified = false; }

		private int? _tower_id;
		[ProtoMember(6, IsRequired = false, Name=@"tower_id", DataFormat = DataFormat.TwosComplement)]
		public int? tower_id
		{
			get { return _tower_id; }
			set { _tower_id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool tower_idSpecified
		{
			get { return _tower_id != null; }
			set { if (value == (_tower_id== null)) _tower_id = value ? this.tower_id : (int?)null; }
		}
		private bool ShouldSerializetower_id() { return tower_idSpecified; }
		private void Resettower_id() { tower_idSpecified = false; }

		private int? _dice_id;
		[ProtoMember(7, IsRequired = false, Name=@"dice_id", DataFormat = DataFormat.TwosComplement)]
		public int? dice_id
		{
			get { return _dice_id; }
			set { _dice_id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool dice_idSpecified
		{
			get { return _dice_id != null; }
			set { if (value == (_dice_id== null)) _dice_id = value ? this.dice_id : (int?)null; }
		}
		private bool ShouldSerializedice_id() { return dice_idSpecified; }
		private void Resetdice_id() { dice_idSpecified = false; }

		private readonly List<int> _goods_list = new List<int>();
		/// <summary>
		/// Not packed, so every goods id is written with its own field-8 tag. Decoding appends to
		/// the existing list rather than replacing it.
		/// </summary>
		[ProtoMember(8, Name=@"goods_list", DataFormat = DataFormat.TwosComplement)]
		public List<int> goods_list { get { return _goods_list; } }

		/// <summary>
		/// Lazily creates or returns the extension store, so unknown fields survive a decode and
		/// re-encode round trip.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
