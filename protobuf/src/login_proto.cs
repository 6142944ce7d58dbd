/*
 * Holds protobuf-net message contracts: plain data classes that the serializer maps to protocol
 * buffer fields by the number in each ProtoMember attribute, not by the property name. Every
 * member except device is optional and stored in a nullable backing field, where null means
 * absent. The paired Specified property, ShouldSerialize method and Reset method all read or clear
 * that same field, so presence never needs a separate flag to be kept in step. Each class also
 * keeps an extension object where protobuf-net can hold fields it reads but has no member for.
 * Nothing here sends, checks or interprets messages; callers fill the properties and hand the
 * object to the serializer.
 */
namespace protobuf
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbLogin")]
  public partial class pbLogin : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// The empty constructor leaves every field null, so a fresh instance serializes to zero bytes
    /// until a property is assigned.
    /// </summary>
    public pbLogin() {}

    private string _platform_uid;
    /// <summary>
    /// Tag 1 with DataFormat.Default stores the string as a length-prefixed UTF-8 field; only the
    /// tag number appears on the wire, so renaming the property is harmless but changing the number
    /// breaks peers.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"platform_uid", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string platform_uid
    {
      get { return _platform_uid; }
      set { _platform_uid = value; }
    }
    /// <summary>
    /// Reports presence as "backing field is not null", so an empty string still counts as present
    /// and is written as a zero-length field.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool platform_uidSpecified
    {
      get { return _platform_uid != null; }
      // The setter only acts when the requested state differs from the current one. Setting false
      // on a held value clears it to null. Setting true while the field is null takes the "value ?
      // platform_uid" branch, which reads the same null back, so the field stays absent; only
      // assigning platform_uid itself can make it present.
      set { if (value == (_platform_uid == null)) _platform_uid = value ? platform_uid : (string)null; }
    }
    /// <summary>
    /// protobuf-net looks for a ShouldSerializeX method by name and skips the member when it
    /// returns false; renaming either this method or the property silently breaks that pairing.
    /// </summary>
    private bool ShouldSerializeplatform_uid() { return platform_uidSpecified; }
    /// <summary>
    /// ResetX is the matching convention for clearing a member; it goes through the Specified
    /// setter, so the result is the same as assigning null.
    /// </summary>
    private void Resetplatform_uid() { platform_uidSpecified = false; }

    private string _token;
    /// <summary>
    /// Tag 2; the same presence rules as platform_uid apply through tokenSpecified,
    /// ShouldSerializetoken and Resettoken.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"token", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string token
    {
      get { return _token; }
      set { _token = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool tokenSpecified
    {
      get { return _token != null; }
      set { if (value == (_token == null)) _token = value ? token : (string)null; }
    }
    private bool ShouldSerializetoken() { return tokenSpecified; }
    private void Resettoken() { tokenSpecified = false; }

    private int? _platform_id;
    /// <summary>
    /// TwosComplement writes the int as a plain varint: 5 encodes as one byte, while any negative
    /// value, such as -1, takes ten bytes because it is sign-extended to 64 bits.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"platform_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? platform_id
    {
      get { return _platform_id; }
      set { _platform_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool platform_idSpecified
    {
      // A nullable int is present whenever it has a value, so 0 is sent as a real field instead of
      // being treated as a default and dropped.
      get { return _platform_id.HasValue; }
      // Same state check as the string members: setting false when a value is held nulls it, and
      // setting true on a null field leaves it null.
      set { if (value == !_platform_id.HasValue) _platform_id = value ? platform_id : (int?)null; }
    }
    private bool ShouldSerializeplatform_id() { return platform_idSpecified; }
    private void Resetplatform_id() { platform_idSpecified = false; }

    private string _game_version;
    /// <summary>
    /// Tag 4, optional string with the same null-means-absent handling as the members above.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"game_version", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string game_version
    {
      get { return _game_version; }
      set { _game_version = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool game_versionSpecified
    {
      get { return _game_version != null; }
      set { if (value == (_game_version == null)) _game_version = value ? game_version : (string)null; }
    }
    private bool ShouldSerializegame_version() { return game_versionSpecified; }
    private void Resetgame_version() { game_versionSpecified = false; }

    private pbDevice _device = null;
    /// <summary>
    /// The only member with no Specified pair. protobuf-net omits a null reference member, and
    /// DefaultValue(null) records that null is its default, so leaving device unset simply drops
    /// tag 5 from the output.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"device", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public pbDevice device
    {
      get { return _device; }
      set { _device = value; }
    }

    private string _country;
    /// <summary>
    /// Tag 6, optional string; an empty string is still sent because presence is tested against
    /// null only.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"country", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string country
    {
      get { return _country; }
      set { _country = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool countrySpecified
    {
      get { return _country != null; }
      set { if (value == (_country == null)) _country = value ? country : (string)null; }
    }
    private bool ShouldSerializecountry() { return countrySpecified; }
    private void Resetcountry() { countrySpecified = false; }

    private int? _force;
    /// <summary>
    /// Tag 7, optional int encoded as a varint; its value is carried as-is with no range check
    /// here.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"force", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? force
    {
      get { return _force; }
      set { _force = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool forceSpecified
    {
      get { return _force.HasValue; }
      set { if (value == !_force.HasValue) _force = value ? force : (int?)null; }
    }
    private bool ShouldSerializeforce() { return forceSpecified; }
    private void Resetforce() { forceSpecified = false; }

    private int? _sdk_id;
    /// <summary>
    /// Tag 8, optional int with the same HasValue-based presence as platform_id.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"sdk_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? sdk_id
    {
      get { return _sdk_id; }
      set { _sdk_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool sdk_idSpecified
    {
      get { return _sdk_id.HasValue; }
      set { if (value == !_sdk_id.HasValue) _sdk_id = value ? sdk_id : (int?)null; }
    }
    private bool ShouldSerializesdk_id() { return sdk_idSpecified; }
    private void Resetsdk_id() { sdk_idSpecified = false; }

    private string _refer;
    /// <summary>
    /// Tag 9, the highest tag in this message; a new member needs an unused number, not a reused
    /// one.
    /// </summary>
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"refer", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string refer
    {
      get { return _refer; }
      set { _refer = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool referSpecified
    {
      get { return _refer != null; }
      set { if (value == (_refer == null)) _refer = value ? refer : (string)null; }
    }
    private bool ShouldSerializerefer() { return referSpecified; }
    private void Resetrefer() { referSpecified = false; }

    /// <summary>
    /// Starts as null; GetExtensionObject creates the store only when asked with createIfMissing
    /// true, so messages without unknown fields allocate nothing extra.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Explicit IExtensible implementation that protobuf-net calls while reading to keep fields
    /// whose tags match no member, and while writing to emit them again, so unrecognised fields
    /// survive a read and rewrite.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbLoginAck")]
  public partial class pbLoginAck : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Carries no logic; the reply fields below are just set by the caller or filled by the
    /// deserializer.
    /// </summary>
    public pbLoginAck() {}

    private int? _ret;
    /// <summary>
    /// Tag 1, optional int; the meaning of its values is not decided here, and a missing ret reads
    /// as null, not 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ret", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? ret
    {
      get { return _ret; }
      set { _ret = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool retSpecified
    {
      get { return _ret.HasValue; }
      set { if (value == !_ret.HasValue) _ret = value ? ret : (int?)null; }
    }
    private bool ShouldSerializeret() { return retSpecified; }
    private void Resetret() { retSpecified = false; }

    private string _msg;
    /// <summary>
    /// Tag 2, optional string alongside ret; null and empty stay distinguishable after a round
    /// trip.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"msg", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string msg
    {
      get { return _msg; }
      set { _msg = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool msgSpecified
    {
      get { return _msg != null; }
      set { if (value == (_msg == null)) _msg = value ? msg : (string)null; }
    }
    private bool ShouldSerializemsg() { return msgSpecified; }
    private void Resetmsg() { msgSpecified = false; }

    private string _platform_uid;
    /// <summary>
    /// Tag 3 here, whereas the same-named member in pbLogin uses tag 1; tags are per message, so
    /// the two must not be assumed to share a number.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"platform_uid", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string platform_uid
    {
      get { return _platform_uid; }
      set { _platform_uid = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool platform_uidSpecified
    {
      get { return _platform_uid != null; }
      set { if (value == (_platform_uid == null)) _platform_uid = value ? platform_uid : (string)null; }
    }
    private bool ShouldSerializeplatform_uid() { return platform_uidSpecified; }
    private void Resetplatform_uid() { platform_uidSpecified = false; }

    private int? _in_fight;
    /// <summary>
    /// Tag 4, optional int; callers must check in_fightSpecified or HasValue before reading the
    /// value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"in_fight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? in_fight
    {
      get { return _in_fight; }
      set { _in_fight = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool in_fightSpecified
    {
      get { return _in_fight.HasValue; }
      set { if (value == !_in_fight.HasValue) _in_fight = value ? in_fight : (int?)null; }
    }
    private bool ShouldSerializein_fight() { return in_fightSpecified; }
    private void Resetin_fight() { in_fightSpecified = false; }

    private int? _platform_id;
    /// <summary>
    /// Tag 5 here against tag 3 in pbLogin, again because each message numbers its own fields.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"platform_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? platform_id
    {
      get { return _platform_id; }
      set { _platform_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool platform_idSpecified
    {
      get { return _platform_id.HasValue; }
      set { if (value == !_platform_id.HasValue) _platform_id = value ? platform_id : (int?)null; }
    }
    private bool ShouldSerializeplatform_id() { return platform_idSpecified; }
    private void Resetplatform_id() { platform_idSpecified = false; }

    private int? _is_new;
    /// <summary>
    /// Tag 6, optional int; whatever numbers it carries are passed through unchanged.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"is_new", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? is_new
    {
      get { return _is_new; }
      set { _is_new = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool is_newSpecified
    {
      get { return _is_new.HasValue; }
      set { if (value == !_is_new.HasValue) _is_new = value ? is_new : (int?)null; }
    }
    private bool ShouldSerializeis_new() { return is_newSpecified; }
    private void Resetis_new() { is_newSpecified = false; }

    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Same lazily created unknown-field store as in pbLogin, one per instance.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbSessionCheck")]
  public partial class pbSessionCheck : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// A message with a single optional member; with user_id unset it serializes to an empty
    /// payload.
    /// </summary>
    public pbSessionCheck() {}

    private int? _user_id;
    /// <summary>
    /// Uses tag 2 although it is the only member, so tag 1 is unused; any peer encoding this
    /// message must write user_id under tag 2 or it will land in the extension store and user_id
    /// stays null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? user_id
    {
      get { return _user_id; }
      set { _user_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool user_idSpecified
    {
      get { return _user_id.HasValue; }
      set { if (value == !_user_id.HasValue) _user_id = value ? user_id : (int?)null; }
    }
    private bool ShouldSerializeuser_id() { return user_idSpecified; }
    private void Resetuser_id() { user_idSpecified = false; }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbSessionCheckAck")]
  public partial class pbSessionCheckAck : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Reply with two optional ints, each of which may be missing independently.
    /// </summary>
    public pbSessionCheckAck() {}

    private int? _ret;
    /// <summary>
    /// Tag 1, optional int; absent and 0 remain distinct.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ret", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? ret
    {
      get { return _ret; }
      set { _ret = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool retSpecified
    {
      get { return _ret.HasValue; }
      set { if (value == !_ret.HasValue) _ret = value ? ret : (int?)null; }
    }
    private bool ShouldSerializeret() { return retSpecified; }
    private void Resetret() { retSpecified = false; }

    private int? _in_fight;
    /// <summary>
    /// Tag 2 in this message, unlike tag 4 for the same-named member in pbLoginAck.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"in_fight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? in_fight
    {
      get { return _in_fight; }
      set { _in_fight = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool in_fightSpecified
    {
      get { return _in_fight.HasValue; }
      set { if (value == !_in_fight.HasValue) _in_fight = value ? in_fight : (int?)null; }
    }
    private bool ShouldSerializein_fight() { return in_fightSpecified; }
    private void Resetin_fight() { in_fightSpecified = false; }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbStopClient")]
  public partial class pbStopClient : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Holds two optional ints and nothing else.
    /// </summary>
    public pbStopClient() {}

    private int? _type;
    /// <summary>
    /// Tag 1, optional int whose values are not interpreted in this class.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? type
    {
      get { return _type; }
      set { _type = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool typeSpecified
    {
      get { return _type.HasValue; }
      set { if (value == !_type.HasValue) _type = value ? type : (int?)null; }
    }
    private bool ShouldSerializetype() { return typeSpecified; }
    private void Resettype() { typeSpecified = false; }

    private int? _end_timestamp;
    /// <summary>
    /// Tag 2, a 32-bit signed int, so it can only hold values within int range; its unit is not
    /// fixed by this code.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"end_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? end_timestamp
    {
      get { return _end_timestamp; }
      set { _end_timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool end_timestampSpecified
    {
      get { return _end_timestamp.HasValue; }
      set { if (value == !_end_timestamp.HasValue) _end_timestamp = value ? end_timestamp : (int?)null; }
    }
    private bool ShouldSerializeend_timestamp() { return end_timestampSpecified; }
    private void Resetend_timestamp() { end_timestampSpecified = false; }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbServerReq")]
  public partial class pbServerReq : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Single optional member, mirroring pbSessionCheck but with the field under tag 1.
    /// </summary>
    public pbServerReq() {}

    private int? _user_id;
    /// <summary>
    /// Tag 1 here against tag 2 for user_id in pbSessionCheck; the two messages are not
    /// interchangeable on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? user_id
    {
      get { return _user_id; }
      set { _user_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool user_idSpecified
    {
      get { return _user_id.HasValue; }
      set { if (value == !_user_id.HasValue) _user_id = value ? user_id : (int?)null; }
    }
    private bool ShouldSerializeuser_id() { return user_idSpecified; }
    private void Resetuser_id() { user_idSpecified = false; }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbServerAck")]
  public partial class pbServerAck : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Reply holding a result code, text and an endpoint-style pair of ip and port, each optional
    /// on its own.
    /// </summary>
    public pbServerAck() {}

    private int? _ret;
    /// <summary>
    /// Tag 1, optional int; a reader should test retSpecified before trusting the value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ret", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? ret
    {
      get { return _ret; }
      set { _ret = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool retSpecified
    {
      get { return _ret.HasValue; }
      set { if (value == !_ret.HasValue) _ret = value ? ret : (int?)null; }
    }
    private bool ShouldSerializeret() { return retSpecified; }
    private void Resetret() { retSpecified = false; }

    private string _msg;
    /// <summary>
    /// Tag 2, optional string with null-means-absent semantics.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"msg", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string msg
    {
      get { return _msg; }
      set { _msg = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool msgSpecified
    {
      get { return _msg != null; }
      set { if (value == (_msg == null)) _msg = value ? msg : (string)null; }
    }
    private bool ShouldSerializemsg() { return msgSpecified; }
    private void Resetmsg() { msgSpecified = false; }

    private string _ip;
    /// <summary>
    /// Tag 3, an optional string kept as text; no address parsing or validation happens in this
    /// class.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ip", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string ip
    {
      get { return _ip; }
      set { _ip = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool ipSpecified
    {
      get { return _ip != null; }
      set { if (value == (_ip == null)) _ip = value ? ip : (string)null; }
    }
    private bool ShouldSerializeip() { return ipSpecified; }
    private void Resetip() { ipSpecified = false; }

    private int? _port;
    /// <summary>
    /// Tag 4, a signed 32-bit int, so out-of-range or negative numbers are accepted as given and
    /// encoded as varints.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"port", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? port
    {
      get { return _port; }
      set { _port = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool portSpecified
    {
      get { return _port.HasValue; }
      set { if (value == !_port.HasValue) _port = value ? port : (int?)null; }
    }
    private bool ShouldSerializeport() { return portSpecified; }
    private void Resetport() { portSpecified = false; }

    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Per-instance unknown-field store, created on first request as in every other message here.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
