/*
 * Wraps a single optional string id on tag 1, which is omitted from the output when it is null.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbIdString")]
	public class pbIdString : IExtensible
	{
		private string _id;
		private IExtension extensionObject;

		public pbIdString() {}
		/// <summary>
		/// protobuf-net finds this by name and skips tag 1 when id is null; an empty string is
		/// still written.
		/// </summary>
		private bool ShouldSerializeid() { return idSpecified; }
		private void Resetid() { idSpecified = false; }


		[ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = DataFormat.Default)]
		public string id
		{
			get { return _id; }
			set { _id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool idSpecified
		{
			get { return _id != null; }
			// False clears a present id; true leaves a null id null, because it reassigns the
			// property's own null value.
			set { if (value == (_id== null)) _id = value ? this.id : (string)null; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
