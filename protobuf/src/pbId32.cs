/*
 * A single optional 32-bit integer id as field 1, written as a varint only while it is non-null. A
 * message with no id serializes to zero bytes, and setting idSpecified to false drops a set id
 * again.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbId32")]
	public class pbId32 : IExtensible
	{
		private IExtension extensionObject;
		public pbId32() {}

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
			set { if (value == (_id== null)) _id = value ? this.id : (int?)null; }
		}
		private bool ShouldSerializeid() { return idSpecified; }
		private void Resetid() { idSpecified = false; }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
