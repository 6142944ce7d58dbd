/*
 * Holds a list of pbRewardItemList messages on tag 1, giving a list of reward lists, since
 * protobuf cannot repeat a repeated field directly.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbRewardItemss")]
	public class pbRewardItemss : IExtensible
	{
		private IExtension extensionObject;
		/// <summary>
		/// Each inner list is its own nested message, so an empty inner list is still written as a
		/// zero-length entry and read back as an empty pbRewardItemList.
		/// </summary>
		private readonly List<pbRewardItemList> _rewardss = new List<pbRewardItemList>();
		public pbRewardItemss() {}

		[ProtoMember(1, Name=@"rewardss", DataFormat = DataFormat.Default)]
		public List<pbRewardItemList> rewardss { get { return _rewardss; } }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
