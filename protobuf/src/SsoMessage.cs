/*
 * Defines protobuf-net message contracts for game state sent as protocol buffers. pbRole is the
 * largest; its lists hold pbBuff, pbConsumeProp and pbKv entries, while the other classes are
 * small flat records of optional integers. Each scalar field follows one pattern: a nullable
 * backing field where null means absent, a public property, a derived XxxSpecified flag, and
 * private ShouldSerializeXxx and ResetXxx hooks that protobuf-net and component-model tools find
 * by name. Repeated fields are getter-only lists created with the object, so decoding adds to them
 * instead of replacing them. Every class also keeps a lazily created store for fields it does not
 * recognise.
 */
namespace protobuf
{
  /// <summary>
  /// The numbered ProtoMember tags define the wire layout, not member order or names. Renumbering a
  /// tag breaks compatibility with any peer that encodes or decodes this message.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbFace")]
  public class pbFace : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Null means the field was absent on the wire or never set. Only non-null values are written,
    /// so a zero is still sent (two bytes, 08 00) while null is omitted.
    /// </summary>
    private int? _id;
    private int? _prop;
    private int? _event_prop;
    /// <summary>
    /// TwosComplement writes the value as a plain varint. Field 1 gives key byte 0x08, so id = 5
    /// encodes as 08 05, while a negative value sign-extends to ten varint bytes (id = -1 takes 11
    /// bytes with its key).
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? id
    {
      get { return _id; }
      set { _id = value; }
    }
    /// <summary>
    /// XmlIgnore keeps this derived flag out of XmlSerializer output and Browsable(false) hides it
    /// from property grids. It has no wire tag of its own.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool idSpecified
    {
      // Presence is read straight from the backing field, so assigning null to id turns this false
      // and drops the field from the next write.
      get { return this._id != null; }
      // The body runs only when the requested flag differs from the current null state. Passing
      // false while a value is held sets the field to null; passing the state already in effect
      // changes nothing.
      set { if (value == (this._id==null)) this._id = value ? this.id : (int?)null; }
    }
    /// <summary>
    /// protobuf-net looks up ShouldSerialize plus the member name by convention and skips the
    /// member when it returns false, which ties wire presence to the null check.
    /// </summary>
    private bool ShouldSerializeid() { return idSpecified; }
    /// <summary>
    /// Reset plus the member name is the component-model convention for restoring a default. Here
    /// it clears the value through the Specified setter.
    /// </summary>
    private void Resetid() { idSpecified = false; }
    
    /// <summary>
    /// Field 2 uses key byte 0x10, which is (2 &lt;&lt; 3) | 0 for the varint wire type, so prop =
    /// 300 encodes as 10 AC 02.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"prop", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? prop
    {
      get { return _prop; }
      set { _prop = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool propSpecified
    {
      get { return this._prop != null; }
      set { if (value == (this._prop==null)) this._prop = value ? this.prop : (int?)null; }
    }
    private bool ShouldSerializeprop() { return propSpecified; }
    private void Resetprop() { propSpecified = false; }
    
    /// <summary>
    /// Tag 3 gives key 0x18. A field number that no member here declares is kept in the extension
    /// store instead of being bound to a property.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"event_prop", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? event_prop
    {
      get { return _event_prop; }
      set { _event_prop = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool event_propSpecified
    {
      get { return this._event_prop != null; }
      set { if (value == (this._event_prop==null)) this._event_prop = value ? this.event_prop : (int?)null; }
    }
    private bool ShouldSerializeevent_prop() { return event_propSpecified; }
    private void Resetevent_prop() { event_propSpecified = false; }
    
    /// <summary>
    /// Holds unknown fields captured during decoding. It stays null until protobuf-net asks for it
    /// with createIfMissing, so messages without unknown fields allocate nothing extra.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// An explicit interface implementation, so it is reachable only through IExtensible.
    /// Extensible.GetExtensionObject creates the store into the ref field on demand and otherwise
    /// hands back the one already there.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
    /// <summary>
    /// Two optional integers with the same presence pattern as pbFace. An instance with both left
    /// null and no unknown fields serializes to zero bytes.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbCube")]
  public class pbCube : global::ProtoBuf.IExtensible
  {
    private int? _id;
    /// <summary>
    /// No range check is applied here; any int, negative included, round-trips unchanged.
    /// </summary>
    private int? _status;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? id
    {
      get { return _id; }
      set { _id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool idSpecified
    {
      get { return this._id != null; }
      set { if (value == (this._id==null)) this._id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() { return idSpecified; }
    private void Resetid() { idSpecified = false; }
    /// <summary>
    /// Tag 2 with varint wire type. status = 0 still goes out as 10 00, because presence depends on
    /// null, not on the value differing from a default.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? status
    {
      get { return _status; }
      set { _status = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool statusSpecified
    {
      get { return this._status != null; }
      set { if (value == (this._status==null)) this._status = value ? this.status : (int?)null; }
    }
    private bool ShouldSerializestatus() { return statusSpecified; }
    private void Resetstatus() { statusSpecified = false; }
    
    /// <summary>
    /// Each instance has its own store. Copying a pbCube by assigning its public properties does
    /// not carry over these unknown fields.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

    /// <summary>
    /// Scalar fields are numbered 1 to 19, with four repeated fields interleaved at tags 7, 13, 15
    /// and 17. Tags 1 to 15 fit a one-byte key, while 16 to 19 need two: tag 16 varint gives (16
    /// &lt;&lt; 3) | 0 = 128, encoded as 80 01.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbRole")]
  public class pbRole : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Every nullable field starts null, so a freshly constructed pbRole encodes only what its
    /// lists hold.
    /// </summary>
    private int? _user_id;
    private int? _face_id;
    private int? _square_id;
    private int? _tower_toward;
    private int? _player_id;
    private int? _tower_id;
    /// <summary>
    /// Readonly and initialised inline, so goods_list is never null and keeps its identity for the
    /// object's lifetime. protobuf-net fills it by adding items, so decoding into an existing
    /// instance appends to old entries rather than replacing them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<global::protobuf.pbKv> _goods_list = new global::System.Collections.Generic.List<global::protobuf.pbKv>();
    private int? _hp;
    private int? _shield;
    /// <summary>
    /// Unlike the integer fields this is a reference type, so null alone marks absence. Any
    /// non-null string, even an empty one, is written as a length-prefixed UTF-8 value.
    /// </summary>
    private string _nickname;
    private int? _alive_status;
    private int? _passive_skill_cd;
    private readonly global::System.Collections.Generic.List<global::protobuf.pbBuff> _buff_list = new global::System.Collections.Generic.List<global::protobuf.pbBuff>();
    private int? _dice;
    /// <summary>
    /// Plain ints rather than sub-messages, so each element is a bare varint.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _init_goods_list = new global::System.Collections.Generic.List<int>();
    private int? _ban_status;
    private readonly global::System.Collections.Generic.List<global::protobuf.pbConsumeProp> _consume_prop_list = new global::System.Collections.Generic.List<global::protobuf.pbConsumeProp>();
    private int? _player_skin;
    private int? _lv;
    /// <summary>
    /// Key byte 0x08. The class stores whatever integer is assigned, with no range check or
    /// comparison against the other id fields.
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
      get { return this._user_id != null; }
      set { if (value == (this._user_id==null)) this._user_id = value ? this.user_id : (int?)null; }
    }
    private bool ShouldSerializeuser_id() { return user_idSpecified; }
    private void Resetuser_id() { user_idSpecified = false; }
    /// <summary>
    /// Tag 2, key 0x10. The value is a plain int; this class never looks it up in any pbFace.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"face_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? face_id
    {
      get { return _face_id; }
      set { _face_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool face_idSpecified
    {
      get { return this._face_id != null; }
      set { if (value == (this._face_id==null)) this._face_id = value ? this.face_id : (int?)null; }
    }
    private bool ShouldSerializeface_id() { return face_idSpecified; }
    private void Resetface_id() { face_idSpecified = false; }
    /// <summary>
    /// Tag 3, key 0x18.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"square_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? square_id
    {
      get { return _square_id; }
      set { _square_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool square_idSpecified
    {
      get { return this._square_id != null; }
      set { if (value == (this._square_id==null)) this._square_id = value ? this.square_id : (int?)null; }
    }
    private bool ShouldSerializesquare_id() { return square_idSpecified; }
    private void Resetsquare_id() { square_idSpecified = false; }
    /// <summary>
    /// Tag 4, key 0x20, so a value of 3 is sent as 20 03.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"tower_toward", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? tower_toward
    {
      get { return _tower_toward; }
      set { _tower_toward = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool tower_towardSpecified
    {
      get { return this._tower_toward != null; }
      set { if (value == (this._tower_toward==null)) this._tower_toward = value ? this.tower_toward : (int?)null; }
    }
    private bool ShouldSerializetower_toward() { return tower_towardSpecified; }
    private void Resettower_toward() { tower_towardSpecified = false; }
    /// <summary>
    /// Tag 5, key 0x28. This is a separate field from user_id at tag 1, and both may be present,
    /// absent or mixed.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"player_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? player_id
    {
      get { return _player_id; }
      set { _player_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool player_idSpecified
    {
      get { return this._player_id != null; }
      set { if (value == (this._player_id==null)) this._player_id = value ? this.player_id : (int?)null; }
    }
    private bool ShouldSerializeplayer_id() { return player_idSpecified; }
    private void Resetplayer_id() { player_idSpecified = false; }
    /// <summary>
    /// Tag 6, key 0x30.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"tower_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? tower_id
    {
      get { return _tower_id; }
      set { _tower_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool tower_idSpecified
    {
      get { return this._tower_id != null; }
      set { if (value == (this._tower_id==null)) this._tower_id = value ? this.tower_id : (int?)null; }
    }
    private bool ShouldSerializetower_id() { return tower_idSpecified; }
    private void Resettower_id() { tower_idSpecified = false; }
    /// <summary>
    /// No IsRequired and no Specified pair, because a repeated field has no null state and an empty
    /// list writes nothing. Default format encodes each pbKv as a length-delimited sub-message
    /// under key 0x3A ((7 &lt;&lt; 3) | 2), one key per entry.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, Name=@"goods_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<global::protobuf.pbKv> goods_list
    {
      // Getter only: callers change the contents through the returned list, and there is no way to
      // swap in another list.
      get { return _goods_list; }
    }
    /// <summary>
    /// Tag 8, key 0x40. hp = -5 takes ten varint bytes after the key, since TwosComplement does not
    /// zigzag-encode negatives.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? hp
    {
      get { return _hp; }
      set { _hp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool hpSpecified
    {
      get { return this._hp != null; }
      set { if (value == (this._hp==null)) this._hp = value ? this.hp : (int?)null; }
    }
    private bool ShouldSerializehp() { return hpSpecified; }
    private void Resethp() { hpSpecified = false; }
    /// <summary>
    /// Tag 9, key 0x48. hp and shield are independent optional fields, so either can be present
    /// without the other.
    /// </summary>
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"shield", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? shield
    {
      get { return _shield; }
      set { _shield = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool shieldSpecified
    {
      get { return this._shield != null; }
      set { if (value == (this._shield==null)) this._shield = value ? this.shield : (int?)null; }
    }
    private bool ShouldSerializeshield() { return shieldSpecified; }
    private void Resetshield() { shieldSpecified = false; }
    /// <summary>
    /// Tag 10 with wire type 2 gives key 0x52, followed by the UTF-8 byte length and the bytes. A
    /// three-letter ASCII name takes 1 + 1 + 3 = 5 bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"nickname", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string nickname
    {
      get { return _nickname; }
      set { _nickname = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool nicknameSpecified
    {
      get { return this._nickname != null; }
      // The cast to string keeps both branches of the conditional the same type. Passing false
      // clears the name to null, which also removes it from output.
      set { if (value == (this._nickname==null)) this._nickname = value ? this.nickname : (string)null; }
    }
    private bool ShouldSerializenickname() { return nicknameSpecified; }
    private void Resetnickname() { nicknameSpecified = false; }
    /// <summary>
    /// Tag 11, key 0x58.
    /// </summary>
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"alive_status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? alive_status
    {
      get { return _alive_status; }
      set { _alive_status = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool alive_statusSpecified
    {
      get { return this._alive_status != null; }
      set { if (value == (this._alive_status==null)) this._alive_status = value ? this.alive_status : (int?)null; }
    }
    private bool ShouldSerializealive_status() { return alive_statusSpecified; }
    private void Resetalive_status() { alive_statusSpecified = false; }
    /// <summary>
    /// Tag 12, key 0x60. The value is carried as sent; nothing here counts it down.
    /// </summary>
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"passive_skill_cd", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? passive_skill_cd
    {
      get { return _passive_skill_cd; }
      set { _passive_skill_cd = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool passive_skill_cdSpecified
    {
      get { return this._passive_skill_cd != null; }
      set { if (value == (this._passive_skill_cd==null)) this._passive_skill_cd = value ? this.passive_skill_cd : (int?)null; }
    }
    private bool ShouldSerializepassive_skill_cd() { return passive_skill_cdSpecified; }
    private void Resetpassive_skill_cd() { passive_skill_cdSpecified = false; }
    /// <summary>
    /// Each pbBuff is written as its own length-delimited entry under key 0x6A ((13 &lt;&lt; 3) |
    /// 2). List order is kept on the wire and restored on decode.
    /// </summary>
    [global::ProtoBuf.ProtoMember(13, Name=@"buff_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<global::protobuf.pbBuff> buff_list
    {
      get { return _buff_list; }
    }
    /// <summary>
    /// Tag 14, key 0x70.
    /// </summary>
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"dice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? dice
    {
      get { return _dice; }
      set { _dice = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool diceSpecified
    {
      get { return this._dice != null; }
      set { if (value == (this._dice==null)) this._dice = value ? this.dice : (int?)null; }
    }
    private bool ShouldSerializedice() { return diceSpecified; }
    private void Resetdice() { diceSpecified = false; }
    /// <summary>
    /// IsPacked is not set, so every element is written with its own key 0x78 ((15 &lt;&lt; 3) | 0)
    /// followed by its varint. For example, [1, 2] becomes 78 01 78 02.
    /// </summary>
    [global::ProtoBuf.ProtoMember(15, Name=@"init_goods_list", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> init_goods_list
    {
      // Like the other lists, it is created once with the object and cannot be null.
      get { return _init_goods_list; }
    }
    /// <summary>
    /// The first tag past 15: key (16 &lt;&lt; 3) | 0 = 128 needs two varint bytes, 80 01, so
    /// ban_status = 1 takes three bytes in all.
    /// </summary>
    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"ban_status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? ban_status
    {
      get { return _ban_status; }
      set { _ban_status = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool ban_statusSpecified
    {
      get { return this._ban_status != null; }
      set { if (value == (this._ban_status==null)) this._ban_status = value ? this.ban_status : (int?)null; }
    }
    private bool ShouldSerializeban_status() { return ban_statusSpecified; }
    private void Resetban_status() { ban_statusSpecified = false; }
    /// <summary>
    /// Tag 17 with wire type 2 gives key 136, encoded as 88 01, then each pbConsumeProp's length
    /// and body.
    /// </summary>
    [global::ProtoBuf.ProtoMember(17, Name=@"consume_prop_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<global::protobuf.pbConsumeProp> consume_prop_list
    {
      get { return _consume_prop_list; }
    }
    /// <summary>
    /// Tag 18: key 144, encoded as 90 01.
    /// </summary>
    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"player_skin", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? player_skin
    {
      get { return _player_skin; }
      set { _player_skin = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool player_skinSpecified
    {
      get { return this._player_skin != null; }
      set { if (value == (this._player_skin==null)) this._player_skin = value ? this.player_skin : (int?)null; }
    }
    private bool ShouldSerializeplayer_skin() { return player_skinSpecified; }
    private void Resetplayer_skin() { player_skinSpecified = false; }
    /// <summary>
    /// Tag 19 is the highest here: key 152, encoded as 98 01.
    /// </summary>
    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"lv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? lv
    {
      get { return _lv; }
      set { _lv = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool lvSpecified
    {
      get { return this._lv != null; }
      set { if (value == (this._lv==null)) this._lv = value ? this.lv : (int?)null; }
    }
    private bool ShouldSerializelv() { return lvSpecified; }
    private void Resetlv() { lvSpecified = false; }
    
    /// <summary>
    /// Unknown fields are kept alongside the known ones. A peer sending a tag above 19 does not
    /// lose that data when this object is re-encoded.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
    /// <summary>
    /// Entries of pbRole.consume_prop_list, each a separate sub-message. One entry may hold id
    /// without num, and nothing here merges entries that share an id.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbConsumeProp")]
  public class pbConsumeProp : global::ProtoBuf.IExtensible
  {
    private int? _id;
    private int? _num;
    /// <summary>
    /// Stored as given; this class does no arithmetic on rounds.
    /// </summary>
    private int? _last_use_round;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? id
    {
      get { return _id; }
      set { _id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool idSpecified
    {
      get { return this._id != null; }
      set { if (value == (this._id==null)) this._id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() { return idSpecified; }
    private void Resetid() { idSpecified = false; }
    /// <summary>
    /// Tag 2, key 0x10. A num of 0 is still written, since only null suppresses it.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? num
    {
      get { return _num; }
      set { _num = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool numSpecified
    {
      get { return this._num != null; }
      set { if (value == (this._num==null)) this._num = value ? this.num : (int?)null; }
    }
    private bool ShouldSerializenum() { return numSpecified; }
    private void Resetnum() { numSpecified = false; }
    /// <summary>
    /// Tag 3, key 0x18.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"last_use_round", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? last_use_round
    {
      get { return _last_use_round; }
      set { _last_use_round = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool last_use_roundSpecified
    {
      get { return this._last_use_round != null; }
      set { if (value == (this._last_use_round==null)) this._last_use_round = value ? this.last_use_round : (int?)null; }
    }
    private bool ShouldSerializelast_use_round() { return last_use_roundSpecified; }
    private void Resetlast_use_round() { last_use_roundSpecified = false; }
    
    /// <summary>
    /// Unknown fields inside a consume entry stay with that entry, not with the enclosing pbRole.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

    /// <summary>
    /// Entries of pbRole.buff_list. Both fields are optional, so a buff with neither set is written
    /// as an empty sub-message: key 0x6A followed by length 0.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbBuff")]
  public class pbBuff : global::ProtoBuf.IExtensible
  {
    private int? _id;
    private int? _rest_exist_round;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? id
    {
      get { return _id; }
      set { _id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool idSpecified
    {
      get { return this._id != null; }
      set { if (value == (this._id==null)) this._id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() { return idSpecified; }
    private void Resetid() { idSpecified = false; }
    /// <summary>
    /// Tag 2, key 0x10. A count of 0 is present and distinct from null, which means the sender left
    /// the field out.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"rest_exist_round", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? rest_exist_round
    {
      get { return _rest_exist_round; }
      set { _rest_exist_round = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool rest_exist_roundSpecified
    {
      get { return this._rest_exist_round != null; }
      set { if (value == (this._rest_exist_round==null)) this._rest_exist_round = value ? this.rest_exist_round : (int?)null; }
    }
    private bool ShouldSerializerest_exist_round() { return rest_exist_roundSpecified; }
    private void Resetrest_exist_round() { rest_exist_roundSpecified = false; }
    
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

    /// <summary>
    /// The same two-field shape as pbBuff under its own contract name. The two are separate message
    /// types even though equal values encode to identical bytes.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbEvent")]
  public class pbEvent : global::ProtoBuf.IExtensible
  {
    private int? _id;
    private int? _rest_round;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? id
    {
      get { return _id; }
      set { _id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool idSpecified
    {
      get { return this._id != null; }
      set { if (value == (this._id==null)) this._id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() { return idSpecified; }
    private void Resetid() { idSpecified = false; }
    /// <summary>
    /// Tag 2, key 0x10. Any int is accepted, negatives included, with the ten-byte varint cost
    /// noted for TwosComplement.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"rest_round", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? rest_round
    {
      get { return _rest_round; }
      set { _rest_round = value; }
    }
    [global::System.Xml.Serialization.XmlIgnoreAttribute]
    [global::System.ComponentModel.Browsable(false)]
    public bool rest_roundSpecified
    {
      get { return this._rest_round != null; }
      set { if (value == (this._rest_round==null)) this._rest_round = value ? this.rest_round : (int?)null; }
    }
    private bool ShouldSerializerest_round() { return rest_roundSpecified; }
    private void Resetrest_round() { rest_roundSpecified = false; }
    
    /// <summary>
    /// The lazily created unknown-field store, the same as in the other contracts, kept per pbEvent
    /// instance.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
