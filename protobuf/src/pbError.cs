/*
 * An error reply: an optional int error code and a repeated list of string arguments. The code is
 * dropped from the wire while null. The argument list is created with the object, has no setter
 * and is filled in place, keeping the order in which entries were written.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbError")]
	public class pbError : IExtensible
	{
		private IExtension extensionObject;
		public pbError() {}

		private int? _error_code;
		/// <summary>
		/// TwosComplement writes the code as a plain varint, so a negative code takes ten bytes on
		/// the wire.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name=@"error_code", DataFormat = DataFormat.TwosComplement)]
		public int? error_code
		{
			get { return _error_code; }
			set { _error_code = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool error_codeSpecified
		{
			get { return _error_code != null; }
			set { if (value == (_error_code== null)) _error_code = value ? this.error_code : (int?)null; }
		}
		private bool ShouldSerializeerror_code() { return error_codeSpecified; }
		private void Reseterror_code() { error_codeSpecified = false; }

		private readonly List<string> _args = new List<string>();
		[ProtoMember(2, Name=@"args", DataFormat = DataFormat.Default)]
		public List<string> args { get { return _args; } }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
