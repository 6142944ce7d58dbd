/*
 * Protobuf-net message holding one optional integer, type, as field 1; a null backing value means
 * unset and keeps it out of the output.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbChatConf")]
	public class pbChatConf : IExtensible
	{
		/// <summary>
		/// Stores any fields read with numbers this contract doesn't declare.
		/// </summary>
		private IExtension extensionObject;
		public pbChatConf() {}

		private int? _type;
		[ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
		public int? type
		{
			get { return _type; }
			set { _type = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool typeSpecified
		{
			get { return _type != null; }
			set { if (value == (_type== null)) _type = value ? this.type : (int?)null; }
		}
		private bool ShouldSerializetype() { return typeSpecified; }
		/// <summary>
		/// Reset clears type through the Specified setter, leaving it null as it is after
		/// construction.
		/// </summary>
		private void Resettype() { typeSpecified = false; }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
