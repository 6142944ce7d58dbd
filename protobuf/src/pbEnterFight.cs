/*
 * The address of a fight: a 64-bit fight id, a host string and a port, each optional and left off
 * the wire while null. Fight.Address fills it from the fight's Id and the server's Host and
 * FightPort, and Fight.Start pushes it to each user as message 2101.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbEnterFight")]
	public class pbEnterFight : IExtensible
	{
		private IExtension extensionObject;
		public pbEnterFight() {}

		private ulong? _id;
		/// <summary>
		/// FixedSize writes the id as a fixed 64-bit field of eight bytes whatever its value,
		/// unlike the varint ints elsewhere in these messages.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = DataFormat.FixedSize)]
		public ulong? id
		{
			get { return _id; }
			set { _id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool idSpecified
		{
			get { return _id != null; }
			set { if (value == (_id== null)) _id = value ? this.id : (ulong?)null; }
		}
		/// <summary>
		/// The serializer finds this by name, so the id is written only while it is non-null.
		/// Resetid clears it.
		/// </summary>
		private bool ShouldSerializeid() { return idSpecified; }
		private void Resetid() { idSpecified = false; }

		private string _ip;
		[ProtoMember(2, IsRequired = false, Name=@"ip", DataFormat = DataFormat.Default)]
		public string ip
		{
			get { return _ip; }
			set { _ip = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool ipSpecified
		{
			get { return _ip != null; }
			set { if (value == (_ip== null)) _ip = value ? this.ip : (string)null; }
		}
		private bool ShouldSerializeip() { return ipSpecified; }
		private void Resetip() { ipSpecified = false; }

		private int? _port;
		[ProtoMember(3, IsRequired = false, Name=@"port", DataFormat = DataFormat.TwosComplement)]
		public int? port
		{
			get { return _port; }
			set { _port = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool portSpecified
		{
			get { return _port != null; }
			set { if (value == (_port== null)) _port = value ? this.port : (int?)null; }
		}
		private bool ShouldSerializeport() { return portSpecified; }
		private void Resetport() { portSpecified = false; }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
