/*
 * Groups pbRewardItem entries into one message through a repeated nested field on tag 1.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbRewardItemList")]
	public class pbRewardItemList : IExtensible
	{
		private IExtension extensionObject;
		/// <summary>
		/// Readonly list that protobuf-net fills in place; entries keep their wire order, and
		/// deserializing into a reused object appends to the items already present.
		/// </summary>
		private readonly List<pbRewardItem> _reward_list = new List<pbRewardItem>();
		public pbRewardItemList() {}

		[ProtoMember(1, Name=@"reward_list", DataFormat = DataFormat.Default)]
		public List<pbRewardItem> reward_list { get { return _reward_list; } }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
