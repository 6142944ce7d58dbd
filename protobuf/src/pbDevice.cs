/*
 * Describes a client device as a protobuf-net message with seven optional fields: six strings and
 * one nullable int, on tags 1 to 4 and 6 to 8. Each field follows the same pattern: a nullable
 * backing field, a property that carries the ProtoMember tag, a Specified flag that is true when
 * the field is not null, and private ShouldSerialize/Reset methods that protobuf-net finds by name
 * to skip or clear the member. A null field is left out of the encoded message entirely. Tags read
 * from the wire that match no member are kept in the extension object rather than dropped.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbDevice")]
	public class pbDevice : IExtensible
	{
		private string _phone_id;
		private string _resolution;
		private string _operate_system;
		private string _brand;
		private int? _root;
		private string _network;
		private string _operators;
		/// <summary>
		/// Holds the unknown fields that protobuf-net keeps for this message; it stays null until
		/// GetExtensionObject is called with createIfMissing true.
		/// </summary>
		private IExtension extensionObject;

		public pbDevice() {}
		/// <summary>
		/// protobuf-net calls this before writing tag 1; a null phone_id returns false and the
		/// field is omitted, while an empty string counts as present and is written.
		/// </summary>
		private bool ShouldSerializephone_id() { return phone_idSpecified; }
		/// <summary>
		/// Clears phone_id to null through the Specified setter, because false on a non-null value
		/// assigns null.
		/// </summary>
		private void Resetphone_id() { phone_idSpecified = false; }

		private bool ShouldSerializeresolution() { return resolutionSpecified; }
		private void Resetresolution() { resolutionSpecified = false; }

		private bool ShouldSerializeoperate_system() { return operate_systemSpecified; }
		private void Resetoperate_system() { operate_systemSpecified = false; }

		private bool ShouldSerializebrand() { return brandSpecified; }
		private void Resetbrand() { brandSpecified = false; }

		private bool ShouldSerializeroot() { return rootSpecified; }
		private void Resetroot() { rootSpecified = false; }

		private bool ShouldSerializenetwork() { return networkSpecified; }
		private void Resetnetwork() { networkSpecified = false; }

		private bool ShouldSerializeoperators() { return operatorsSpecified; }
		private void Resetoperators() { operatorsSpecified = false; }


		[ProtoMember(1, IsRequired = false, Name=@"phone_id", DataFormat = DataFormat.Default)]
		public string phone_id
		{
			get { return _phone_id; }
			set { _phone_id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool phone_idSpecified
		{
			get { return _phone_id != null; }
			// Acts only when value matches the null state: false on a non-null field clears it,
			// while true on a null field reassigns the property's own null, so the field otherwise
			// keeps its value.
			set { if (value == (_phone_id== null)) _phone_id = value ? this.phone_id : (string)null; }
		}

		[ProtoMember(2, IsRequired = false, Name=@"resolution", DataFormat = DataFormat.Default)]
		public string resolution
		{
			get { return _resolution; }
			set { _resolution = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool resolutionSpecified
		{
			get { return _resolution != null; }
			set { if (value == (_resolution== null)) _resolution = value ? this.resolution : (string)null; }
		}

		[ProtoMember(3, IsRequired = false, Name=@"operate_system", DataFormat = DataFormat.Default)]
		public string operate_system
		{
			get { return _operate_system; }
			set { _operate_system = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool operate_systemSpecified
		{
			get { return _operate_system != null; }
			set { if (value == (_operate_system== null)) _operate_system = value ? this.operate_system : (string)null; }
		}

		[ProtoMember(4, IsRequired = false, Name=@"brand", DataFormat = DataFormat.Default)]
		public string brand
		{
			get { return _brand; }
			set { _brand = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool brandSpecified
		{
			get { return _brand != null; }
			set { if (value == (_brand== null)) _brand = value ? this.brand : (string)null; }
		}

		/// <summary>
		/// No member uses tag 5, so a tag 5 in incoming data goes to the extension object.
		/// TwosComplement writes root as a plain varint: 1 takes one byte, but -1 takes ten.
		/// </summary>
		[ProtoMember(6, IsRequired = false, Name=@"root", DataFormat = DataFormat.TwosComplement)]
		public int? root
		{
			get { return _root; }
			set { _root = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool rootSpecified
		{
			get { return _root != null; }
			set { if (value == (_root== null)) _root = value ? this.root : (int?)null; }
		}

		[ProtoMember(7, IsRequired = false, Name=@"network", DataFormat = DataFormat.Default)]
		public string network
		{
			get { return _network; }
			set { _network = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool networkSpecified
		{
			get { return _network != null; }
			set { if (value == (_network== null)) _network = value ? this.network : (string)null; }
		}

		[ProtoMember(8, IsRequired = false, Name=@"operators", DataFormat = DataFormat.Default)]
		public string operators
		{
			get { return _operators; }
			set { _operators = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool operatorsSpecified
		{
			get { return _operators != null; }
			set { if (value == (_operators== null)) _operators = value ? this.operators : (string)null; }
		}

		/// <summary>
		/// protobuf-net reaches the unknown-field storage through this explicit implementation;
		/// with createIfMissing false it returns null when nothing has been stored.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
