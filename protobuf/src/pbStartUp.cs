/*
 * A startup report: the game version string, a platform id and an optional device sub-message.
 * Version and platform each use a nullable field with Specified, ShouldSerialize and Reset
 * members. The device has none of these and relies on its null default instead.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;
namespace protobuf
{ 
	[Serializable, ProtoContract(Name=@"pbStartUp")]
	public class pbStartUp : IExtensible
	{
		private IExtension extensionObject;
		public pbStartUp() {}

		private string _game_version;
		[ProtoMember(1, IsRequired = false, Name=@"game_version", DataFormat = DataFormat.Default)]
		public string game_version
		{
			get { return _game_version; }
			set { _game_version = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool game_versionSpecified
		{
			get { return _game_version != null; }
			// Setting false clears the version string. Setting true on an absent version leaves it
			// null.
			set { if (value == (_game_version== null)) _game_version = value ? this.game_version : (string)null; }
		}
		private bool ShouldSerializegame_version() { return game_versionSpecified; }
		private void Resetgame_version() { game_versionSpecified = false; }

		private int? _platform_id;
		[ProtoMember(2, IsRequired = false, Name=@"platform_id", DataFormat = DataFormat.TwosComplement)]
		public int? platform_id
		{
			get { return _platform_id; }
			set { _platform_id = value; }
		}
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public bool platform_idSpecified
		{
			get { return _platform_id != null; }
			set { if (value == (_platform_id== null)) _platform_id = value ? this.platform_id : (int?)null; }
		}
		private bool ShouldSerializeplatform_id() { return platform_idSpecified; }
		private void Resetplatform_id() { platform_idSpecified = false; }

		private pbDevice _device = null;
		/// <summary>
		/// Written as a length-delimited nested pbDevice message. DefaultValue(null) marks null as
		/// the default, so with no device the field is left out.
		/// </summary>
		[ProtoMember(3, IsRequired = false, Name=@"device", DataFormat = DataFormat.Default)]
		[System.ComponentModel.DefaultValue(null)]
		public pbDevice device
		{
			get { return _device; }
			set { _device = value; }
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
