/*
 * Protobuf-net message for a batch of chat entries: a repeated pbChat list as field 1 and an
 * optional timestamp as field 2, written only when set.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbChatList")]
	public class pbChatList : IExtensible
	{
		private IExtension extensionObject;
		public pbChatList() {}

		/// <summary>
		/// Getter-only and created at construction, so callers and the deserializer add to this
		/// list rather than replace it.
		/// </summary>
		private readonly List<pbChat> _list = new List<pbChat>();
		[ProtoMember(1, Name=@"list", DataFormat = DataFormat.Default)]
		public List<pbChat> list { get { return _list; } }

		private int? _timestamp;
		[ProtoMember(2, IsRequired = false, Name=@"timestamp", DataFormat = DataFormat.TwosComplement)]
		public int? timestamp
		{
			get { return _timestamp; }
			set { _timestamp = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool timestampSpecified
		{
			get { return _timestamp != null; }
			// Assigning false drops the timestamp; assigning true cannot bring a value back.
			set { if (value == (_timestamp== null)) _timestamp = value ? this.timestamp : (int?)null; }
		}
		private bool ShouldSerializetimestamp() { return timestampSpecified; }
		private void Resettimestamp() { timestampSpecified = false; }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
