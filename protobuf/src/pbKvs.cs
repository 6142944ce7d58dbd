/*
 * Holds a repeated list of pbKv entries on tag 1, with each entry written as a nested
 * length-delimited message.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbKvs")]
	public class pbKvs : IExtensible
	{
		private IExtension extensionObject;
		/// <summary>
		/// Readonly, so deserialization adds entries to this list rather than replacing it.
		/// </summary>
		private readonly List<pbKv> _list = new List<pbKv>();
		public pbKvs() {}

		[ProtoMember(1, Name=@"list", DataFormat = DataFormat.Default)]
		public List<pbKv> list { get { return _list; } }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
