/*
 * Wraps a repeated list of pbDungeon messages as field 1. The list is created with the object and
 * has no setter, so each decoded entry is appended to it, and an empty list sends no bytes.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbDungeonData")]
	public class pbDungeonData : IExtensible
	{
		private IExtension extensionObject;
		public pbDungeonData() {}

		private readonly List<pbDungeon> _list = new List<pbDungeon>();
		[ProtoMember(1, Name=@"list", DataFormat = DataFormat.Default)]
		public List<pbDungeon> list { get { return _list; } }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
