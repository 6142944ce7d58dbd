/*
 * A dungeon entry with an optional int id and an optional int status. Each is nullable, and null
 * means the field is absent and not written. Fight.CheckOver looks up a dungeon with status 0 for
 * a battle type 5 fight and sets it to 1.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbDungeon")]
	public class pbDungeon : IExtensible
	{
		private IExtension extensionObject;
		public pbDungeon() {}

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
			// Presence changes only when the flag differs from it. False clears the id, but true
			// on an absent id copies the still-null value, so an id becomes present only by
			// assigning it.
			set { if (value == (_id== null)) _id = value ? this.id : (int?)null; }
		}
		private bool ShouldSerializeid() { return idSpecified; }
		private void Resetid() { idSpecified = false; }

		private int? _status;
		[ProtoMember(2, IsRequired = false, Name=@"status", DataFormat = DataFormat.TwosComplement)]
		public int? status
		{
			get { return _status; }
			set { _status = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool statusSpecified
		{
			get { return _status != null; }
			set { if (value == (_status== null)) _status = value ? this.status : (int?)null; }
		}
		private bool ShouldSerializestatus() { return statusSpecified; }
		private void Resetstatus() { statusSpecified = false; }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
