/*
 * A message with no fields of its own. It serializes to zero bytes, and any unknown fields read
 * are kept in its extension object.
 */
using System;
using ProtoBuf;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbRoomList")]
	public class pbRoomList : IExtensible
	{
		private IExtension extensionObject;
		public pbRoomList() {}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
