/*
 * A player's loading progress: the user id and a percent, both optional ints. Fight.Loaded stores
 * the percent on the role, pushes this message to every player and observer as 2103, and starts
 * the opening once each user is out or at 100 or more.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbLoading")]
	public class pbLoading : IExtensible
	{
		private IExtension extensionObject;
		public pbLoading() {}

		private int? _user_id;
		[ProtoMember(1, IsRequired = false, Name=@"user_id", DataFormat = DataFormat.TwosComplement)]
		public int? user_id
		{
			get { return _user_id; }
			set { _user_id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool user_idSpecified
		{
			get { return _user_id != null; }
			set { if (value == (_user_id== null)) _user_id = value ? this.user_id : (int?)null; }
		}
		private bool ShouldSerializeuser_id() { return user_idSpecified; }
		private void Resetuser_id() { user_idSpecified = false; }

		private int? _percent;
		/// <summary>
		/// No range is enforced here, so any int is carried. Fight.Loaded treats 100 and above
		/// alike as finished.
		/// </summary>
		[ProtoMember(2, IsRequired = false, Name=@"percent", DataFormat = DataFormat.TwosComplement)]
		public int? percent
		{
			get { return _percent; }
			set { _percent = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool percentSpecified
		{
			get { return _percent != null; }
			set { if (value == (_percent== null)) _percent = value ? this.percent : (int?)null; }
		}
		private bool ShouldSerializepercent() { return percentSpecified; }
		private void Resetpercent() { percentSpecified = false; }

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
