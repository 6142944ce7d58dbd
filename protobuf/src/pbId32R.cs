/*
 * Wraps a repeated int32 field on tag 1, so a list of ids can travel as one protobuf message.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbId32R")]
	public class pbId32R : IExtensible
	{
		private IExtension extensionObject;
		/// <summary>
		/// Readonly and getter-only, so protobuf-net appends decoded ids to this same list; reusing
		/// an instance adds to the ids already in it. The field is not packed, so each id carries
		/// its own tag.
		/// </summary>
		private readonly List<int> _id = new List<int>();
		public pbId32R() {}

		[ProtoMember(1, Name=@"id", DataFormat = DataFormat.TwosComplement)]
		public List<int> id { get { return _id; } }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
