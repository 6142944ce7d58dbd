/*
 * Describes one reward entry as four optional int32 fields on tags 1 to 4: source_base_id and
 * source_num, then base_id and num. Each has a nullable field, a Specified flag that is true when
 * non-null, and ShouldSerialize/Reset methods that protobuf-net calls by name. Null fields are
 * left out of the encoded message, while values of 0 are still written.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbRewardItem")]
	public class pbRewardItem : IExtensible
	{
		private int? _source_base_id;
		private int? _source_num;
		private int? _base_id;
		private int? _num;
		private IExtension extensionObject;

		public pbRewardItem() {}


		/// <summary>
		/// TwosComplement writes a plain varint: 300 takes two bytes, and any negative value takes
		/// ten.
		/// </summary>
		[ProtoMember(1, IsRequired = false, Name=@"source_base_id", DataFormat = DataFormat.TwosComplement)]
		public int? source_base_id
		{
			get { return _source_base_id; }
			set { _source_base_id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool source_base_idSpecified
		{
			get { return _source_base_id != null; }
			// False on a present value nulls it; true on a null value reassigns null, so a value
			// has to be set through source_base_id itself.
			set { if (value == (_source_base_id== null)) _source_base_id = value ? this.source_base_id : (int?)null; }
		}
		/// <summary>
		/// protobuf-net calls this by name before writing tag 1; Reset clears the field through the
		/// setter above.
		/// </summary>
		private bool ShouldSerializesource_base_id() { return source_base_idSpecified; }
		private void Resetsource_base_id() { source_base_idSpecified = false; }

		[ProtoMember(2, IsRequired = false, Name=@"source_num", DataFormat = DataFormat.TwosComplement)]
		public int? source_num
		{
			get { return _source_num; }
			set { _source_num = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool source_numSpecified
		{
			get { return _source_num != null; }
			set { if (value == (_source_num== null)) _source_num = value ? this.source_num : (int?)null; }
		}
		private bool ShouldSerializesource_num() { return source_numSpecified; }
		private void Resetsource_num() { source_numSpecified = false; }

		[ProtoMember(3, IsRequired = false, Name=@"base_id", DataFormat = DataFormat.TwosComplement)]
		public int? base_id
		{
			get { return _base_id; }
			set { _base_id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool base_idSpecified
		{
			get { return _base_id != null; }
			set { if (value == (_base_id== null)) _base_id = value ? this.base_id : (int?)null; }
		}
		private bool ShouldSerializebase_id() { return base_idSpecified; }
		private void Resetbase_id() { base_idSpecified = false; }

		/// <summary>
		/// num uses tag 4 with the same encoding; reading a message that lacks tag 4 leaves num
		/// null rather than 0.
		/// </summary>
		[ProtoMember(4, IsRequired = false, Name=@"num", DataFormat = DataFormat.TwosComplement)]
		public int? num
		{
			get { return _num; }
			set { _num = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool numSpecified
		{
			get { return _num != null; }
			set { if (value == (_num== null)) _num = value ? this.num : (int?)null; }
		}
		private bool ShouldSerializenum() { return numSpecified; }
		private void Resetnum() { numSpecified = false; }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
