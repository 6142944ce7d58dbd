/*
 * Carries one optional int32 key/value pair on tags 1 and 2. Each is omitted when null, using the
 * same Specified, ShouldSerialize and Reset pattern as the other message classes.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbKv")]
	public class pbKv : IExtensible
	{
		private int? _key;
		private int? _value;
		private IExtension extensionObject;

		public pbKv() {}


		/// <summary>
		/// TwosComplement encodes the key as a plain varint, so a negative key costs ten bytes; a
		/// key of 0 is still written, because only null skips the field.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name=@"key", DataFormat = DataFormat.TwosComplement)]
		public int? key
		{
			get { return _key; }
			set { _key = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool keySpecified
		{
			get { return _key != null; }
			set { if (value == (_key== null)) _key = value ? this.key : (int?)null; }
		}
		/// <summary>
		/// protobuf-net finds this by name and skips tag 1 when key is null; Resetkey sets the
		/// field back to null through the Specified setter.
		/// </summary>
		private bool ShouldSerializekey() { return keySpecified; }
		private void Resetkey() { keySpecified = false; }

		[ProtoMember(2, IsRequired = false, Name=@"value", DataFormat = DataFormat.TwosComplement)]
		public int? value
		{
			get { return _value; }
			set { _value = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool valueSpecified
		{
			get { return _value != null; }
			set { if (value == (_value== null)) _value = value ? this.value : (int?)null; }
		}
		/// <summary>
		/// Same rule for tag 2: a null value is omitted and Resetvalue clears it.
		/// </summary>
		private bool ShouldSerializevalue() { return valueSpecified; }
		private void Resetvalue() { valueSpecified = false; }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
