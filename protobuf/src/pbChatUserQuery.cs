/*
 * Carries a chat user lookup as two repeated protobuf fields: integer ids (field 1) and pbChatUser
 * records (field 2). Both lists exist from construction and have no setter, so callers and the
 * deserializer add to them in place. An empty list writes nothing.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbChatUserQuery")]
	public class pbChatUserQuery : IExtensible
	{
		private IExtension extensionObject;
		public pbChatUserQuery() {}

		private readonly List<int> _ids = new List<int>();
		[ProtoMember(1, Name=@"ids", DataFormat = DataFormat.TwosComplement)]
		public List<int> ids { get { return _ids; } }

		private readonly List<pbChatUser> _user_list = new List<pbChatUser>();
		[ProtoMember(2, Name=@"user_list", DataFormat = DataFormat.Default)]
		public List<pbChatUser> user_list { get { return _user_list; } }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
