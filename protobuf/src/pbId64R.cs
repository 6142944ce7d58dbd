/*
 * Wraps a repeated int64 field on tag 1, so a list of ids can travel as one protobuf message.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbId64R")]
	public class pbId64R : IExtensible
	{
		private IExtension extensionObject;
		/// <summary>
		/// Readonly and getter-only, so protobuf-net appends decoded ids to this same list; reusing
		/// an instance adds to the ids already in it. The field is not packed, so each id carries
		/// its own tag.
		/// </summary>
		private readonly List<long> _ids = new List<long>();
		public pbId64R() {}

		[ProtoMember(1, Name=@"ids", DataFormat = DataFormat.TwosComplement)]
		public List<long> ids { get { return _ids; } }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
