/*
 * Protobuf-net message for one chat entry: an optional sender_id as field 1 and repeated msg
 * entries as field 2. A null backing value means unset, and ShouldSerializesender_id keeps an
 * unset id off the wire.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbChat")]
	public class pbChat : IExtensible
	{
		private IExtension extensionObject;
		public pbChat() {}

		private int? _sender_id;
		[ProtoMember(1, IsRequired = false, Name=@"sender_id", DataFormat = DataFormat.TwosComplement)]
		public int? sender_id
		{
			get { return _sender_id; }
			set { _sender_id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool sender_idSpecified
		{
			get { return _sender_id != null; }
			// Only false takes effect, clearing the id; true finds the id null and leaves it null.
			set { if (value == (_sender_id== null)) _sender_id = value ? this.sender_id : (int?)null; }
		}
		private bool ShouldSerializesender_id() { return sender_idSpecified; }
		private void Resetsender_id() { sender_idSpecified = false; }

		/// <summary>
		/// Readonly and never null: deserializing appends to this list, which stays empty when no
		/// messages arrive.
		/// </summary>
		private readonly List<pbChatMessage> _msg = new List<pbChatMessage>();
		[ProtoMember(2, Name=@"msg", DataFormat = DataFormat.Default)]
		public List<pbChatMessage> msg { get { return _msg; } }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
