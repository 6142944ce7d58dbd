/*
 * Protobuf-net message for one chat line: optional content text as field 1 and an optional
 * timestamp as field 2, each left off the wire while its backing field is null.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbChatMessage")]
	public class pbChatMessage : IExtensible
	{
		private IExtension extensionObject;
		public pbChatMessage() {}

		private string _content;
		/// <summary>
		/// DataFormat.Default writes a string as a length-prefixed UTF-8 field; an empty string is
		/// non-null and still counts as set.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name=@"content", DataFormat = DataFormat.Default)]
		public string content
		{
			get { return _content; }
			set { _content = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool contentSpecified
		{
			get { return _content != null; }
			// For a string the test is also against null: with content "hi", false makes it null
			// and true keeps "hi".
			set { if (value == (_content== null)) _content = value ? this.content : (string)null; }
		}
		private bool ShouldSerializecontent() { return contentSpecified; }
		private void Resetcontent() { contentSpecified = false; }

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
			set { if (value == (_timestamp== null)) _timestamp = value ? this.timestamp : (int?)null; }
		}
		private bool ShouldSerializetimestamp() { return timestampSpecified; }
		private void Resettimestamp() { timestampSpecified = false; }

		/// <summary>
		/// protobuf-net calls this to store or fetch fields outside the contract, creating the
		/// holder only on demand.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
