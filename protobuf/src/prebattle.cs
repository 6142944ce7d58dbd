/*
 * Declares protobuf-net message contracts: pbRubikCube is the outer message and nests pbSquare
 * lists, a pbFightRule and other message types, while pbSquare nests a list of pbFace. Each
 * optional scalar is an int? where null means absent. Its paired Specified property and its
 * private ShouldSerialize and Reset methods, which the serializer finds by name, keep presence
 * tied to that null. Repeated fields are get-only lists created with the object, so decoding fills
 * them in place. Every class keeps an extension object that holds fields the contract does not
 * declare.
 */
namespace protobuf
{
  /// <summary>
  /// Fields are matched on the wire by their ProtoMember tag numbers, not by declaration order or
  /// property name. Renaming a property keeps old data readable. Changing a tag number breaks
  /// decoding of data written with the old tag.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbRubikCube")]
  public class pbRubikCube : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Backing store for tag 3. Null means the field was absent in the decoded message, and it is
    /// left out when encoding.
    /// </summary>
    private int? _seq;
    /// <summary>
    /// TwosComplement writes a plain varint. For example, seq = 5 becomes key byte 0x18 ((3
    /// &lt;&lt; 3) | 0) followed by 0x05, while any negative value takes ten bytes because it is
    /// sign-extended to 64 bits.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"seq", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? seq
    {
      get { return _seq; }
      set { _seq = value; }
    }
    /// <summary>
    /// These attributes keep the presence flag out of XML output and property grids, so only the
    /// value itself shows there.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool seqSpecified
    {
      // Presence is derived and never stored separately: the flag is true exactly when the backing
      // field holds a value, so it cannot disagree with seq.
      get { return _seq != null; }
      // The assignment runs only when the request would change presence. False on a non-null field
      // writes null. True on a null field copies this.seq, which is still null, so the field stays
      // absent until seq itself is assigned. A request that matches the current state does
      // nothing.
      set { if (value == (_seq == null)) _seq = value ? this.seq : (int?)null; }
    }
    /// <summary>
    /// protobuf-net calls this by name and skips tag 3 when it returns false, so a null seq costs
    /// no bytes.
    /// </summary>
    private bool ShouldSerializeseq() { return seqSpecified; }
    /// <summary>
    /// Clears the field through the Specified setter: a present value becomes null, and an
    /// already-null field stays as it is.
    /// </summary>
    private void Resetseq() { seqSpecified = false; }

    /// <summary>
    /// Readonly and never replaced. Decoding appends each tag-1 entry to this list, so
    /// deserializing into an instance that already holds squares keeps the old entries and adds the
    /// new ones after them.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbSquare> _square_list = new global::System.Collections.Generic.List<pbSquare>();
    /// <summary>
    /// Each pbSquare is written as a length-delimited entry with key byte 0x0A ((1 &lt;&lt; 3) |
    /// 2). An empty list writes nothing, so after decoding, absent and empty look the same.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"square_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbSquare> square_list
    {
      // Returns the live list rather than a copy. Callers add, remove or clear through it, since
      // there is no setter to swap in a new list.
      get { return _square_list; }
    }

    /// <summary>
    /// Same pattern as square_list: role entries keep their wire order, and duplicates are kept as
    /// separate entries.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbRole> _role_list = new global::System.Collections.Generic.List<pbRole>();
    [global::ProtoBuf.ProtoMember(2, Name=@"role_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbRole> role_list
    {
      get { return _role_list; }
    }

    /// <summary>
    /// Tag 5 example: round = 3 encodes as 0x28 ((5 &lt;&lt; 3) | 0) then 0x03. Round = 0 is still
    /// written, because presence depends only on null.
    /// </summary>
    private int? _round;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"round", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? round
    {
      get { return _round; }
      set { _round = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool roundSpecified
    {
      get { return _round != null; }
      set { if (value == (_round == null)) _round = value ? this.round : (int?)null; }
    }
    private bool ShouldSerializeround() { return roundSpecified; }
    /// <summary>
    /// Leaves round null, so a later encode omits tag 5 entirely rather than sending a zero.
    /// </summary>
    private void Resetround() { roundSpecified = false; }

    /// <summary>
    /// Tag 8 uses key byte 0x40. A decoded message without this tag leaves the property null, so
    /// readers need to check current_act_user_idSpecified before using the value.
    /// </summary>
    private int? _current_act_user_id;
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"current_act_user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? current_act_user_id
    {
      get { return _current_act_user_id; }
      set { _current_act_user_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool current_act_user_idSpecified
    {
      get { return _current_act_user_id != null; }
      set { if (value == (_current_act_user_id == null)) _current_act_user_id = value ? this.current_act_user_id : (int?)null; }
    }
    private bool ShouldSerializecurrent_act_user_id() { return current_act_user_idSpecified; }
    private void Resetcurrent_act_user_id() { current_act_user_idSpecified = false; }

    /// <summary>
    /// Held as a 32-bit int, so any value must fit in -2147483648..2147483647. Assigning a long
    /// requires an explicit cast, which wraps when the value is out of range.
    /// </summary>
    private int? _timestamp;
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? timestamp
    {
      get { return _timestamp; }
      set { _timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool timestampSpecified
    {
      get { return _timestamp != null; }
      set { if (value == (_timestamp == null)) _timestamp = value ? this.timestamp : (int?)null; }
    }
    private bool ShouldSerializetimestamp() { return timestampSpecified; }
    private void Resettimestamp() { timestampSpecified = false; }

    /// <summary>
    /// Each timestamp-like field has its own independent presence. Code reading one cannot assume
    /// the others were set alongside it.
    /// </summary>
    private int? _ready_begin_timestamp;
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"ready_begin_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? ready_begin_timestamp
    {
      get { return _ready_begin_timestamp; }
      set { _ready_begin_timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool ready_begin_timestampSpecified
    {
      get { return _ready_begin_timestamp != null; }
      set { if (value == (_ready_begin_timestamp == null)) _ready_begin_timestamp = value ? this.ready_begin_timestamp : (int?)null; }
    }
    private bool ShouldSerializeready_begin_timestamp() { return ready_begin_timestampSpecified; }
    private void Resetready_begin_timestamp() { ready_begin_timestampSpecified = false; }

    /// <summary>
    /// Tag 11 uses key byte 0x58. It is encoded exactly like the other optional int fields.
    /// </summary>
    private int? _user_stage_begin_timestamp;
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"user_stage_begin_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? user_stage_begin_timestamp
    {
      get { return _user_stage_begin_timestamp; }
      set { _user_stage_begin_timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool user_stage_begin_timestampSpecified
    {
      get { return _user_stage_begin_timestamp != null; }
      set { if (value == (_user_stage_begin_timestamp == null)) _user_stage_begin_timestamp = value ? this.user_stage_begin_timestamp : (int?)null; }
    }
    private bool ShouldSerializeuser_stage_begin_timestamp() { return user_stage_begin_timestampSpecified; }
    private void Resetuser_stage_begin_timestamp() { user_stage_begin_timestampSpecified = false; }

    /// <summary>
    /// Message-typed field with no Specified pair: the null reference itself marks absence.
    /// Decoding the same tag again into an existing object merges into that object rather than
    /// replacing it.
    /// </summary>
    private pbFightCmd _fight_cmd;
    /// <summary>
    /// The key here is (12 &lt;&lt; 3) | 2 = 98 (0x62), followed by the encoded length of the
    /// nested pbFightCmd and then its bytes. DefaultValue(null) marks null as the value that needs
    /// no output.
    /// </summary>
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"fight_cmd", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public pbFightCmd fight_cmd
    {
      get { return _fight_cmd; }
      set { _fight_cmd = value; }
    }

    /// <summary>
    /// Tag 13 uses key byte 0x68. A null value and a value of zero are distinct states here.
    /// </summary>
    private int? _theme_id;
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"theme_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? theme_id
    {
      get { return _theme_id; }
      set { _theme_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool theme_idSpecified
    {
      get { return _theme_id != null; }
      set { if (value == (_theme_id == null)) _theme_id = value ? this.theme_id : (int?)null; }
    }
    private bool ShouldSerializetheme_id() { return theme_idSpecified; }
    private void Resettheme_id() { theme_idSpecified = false; }

    /// <summary>
    /// Tag 14 list: each pbCube is length-delimited under key 0x72. Repeated decodes append to the
    /// list.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbCube> _cube_list = new global::System.Collections.Generic.List<pbCube>();
    [global::ProtoBuf.ProtoMember(14, Name=@"cube_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbCube> cube_list
    {
      get { return _cube_list; }
    }

    /// <summary>
    /// An int, not a bool. Zero counts as present, so is_roll = 0 is written as 0x78 0x00 (15
    /// &lt;&lt; 3 = 120), while null writes nothing.
    /// </summary>
    private int? _is_roll;
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"is_roll", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? is_roll
    {
      get { return _is_roll; }
      set { _is_roll = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool is_rollSpecified
    {
      get { return _is_roll != null; }
      set { if (value == (_is_roll == null)) _is_roll = value ? this.is_roll : (int?)null; }
    }
    private bool ShouldSerializeis_roll() { return is_rollSpecified; }
    /// <summary>
    /// After reset, is_rollSpecified reads false and tag 15 is dropped from the next encode.
    /// </summary>
    private void Resetis_roll() { is_rollSpecified = false; }

    /// <summary>
    /// Tag 16 is the first here whose key needs two varint bytes: (16 &lt;&lt; 3) | 2 = 130 encodes
    /// as 0x82 0x01 ahead of every event entry.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbEvent> _event_list = new global::System.Collections.Generic.List<pbEvent>();
    [global::ProtoBuf.ProtoMember(16, Name=@"event_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbEvent> event_list
    {
      get { return _event_list; }
    }

    /// <summary>
    /// Tag 17 has key (17 &lt;&lt; 3) | 0 = 136, written as 0x88 0x01. The stage value follows as a
    /// varint.
    /// </summary>
    private int? _game_stage;
    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"game_stage", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? game_stage
    {
      get { return _game_stage; }
      set { _game_stage = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool game_stageSpecified
    {
      get { return _game_stage != null; }
      set { if (value == (_game_stage == null)) _game_stage = value ? this.game_stage : (int?)null; }
    }
    private bool ShouldSerializegame_stage() { return game_stageSpecified; }
    private void Resetgame_stage() { game_stageSpecified = false; }

    /// <summary>
    /// Repeated ints without IsPacked are written one per key. For example, [7, 9] becomes 0x90
    /// 0x01 0x07 0x90 0x01 0x09 (tag 18 → 144). Order and duplicates are preserved.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _user_order_list = new global::System.Collections.Generic.List<int>();
    /// <summary>
    /// TwosComplement applies to each element, so a negative entry costs ten bytes plus its
    /// two-byte key.
    /// </summary>
    [global::ProtoBuf.ProtoMember(18, Name=@"user_order_list", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> user_order_list
    {
      get { return _user_order_list; }
    }

    /// <summary>
    /// Tag 19 encodes as a two-byte key 0x98 0x01. Presence is tracked separately from
    /// sub_battle_type.
    /// </summary>
    private int? _battle_type;
    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"battle_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? battle_type
    {
      get { return _battle_type; }
      set { _battle_type = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool battle_typeSpecified
    {
      get { return _battle_type != null; }
      // Same presence rule as the other Specified setters: only assigning battle_type itself can
      // make the field present.
      set { if (value == (_battle_type == null)) _battle_type = value ? this.battle_type : (int?)null; }
    }
    private bool ShouldSerializebattle_type() { return battle_typeSpecified; }
    private void Resetbattle_type() { battle_typeSpecified = false; }

    /// <summary>
    /// Nested pbFightRule under tag 20. Null means absent, and a received rule merges into any
    /// existing instance.
    /// </summary>
    private pbFightRule _rule;
    [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"rule", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public pbFightRule rule
    {
      get { return _rule; }
      set { _rule = value; }
    }

    /// <summary>
    /// Tag 21 is encoded as a varint after the key bytes 0xA8 0x01. Its presence does not depend on
    /// user_stage_begin_timestamp.
    /// </summary>
    private int? _user_stage_end_timestamp;
    [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"user_stage_end_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? user_stage_end_timestamp
    {
      get { return _user_stage_end_timestamp; }
      set { _user_stage_end_timestamp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool user_stage_end_timestampSpecified
    {
      get { return _user_stage_end_timestamp != null; }
      set { if (value == (_user_stage_end_timestamp == null)) _user_stage_end_timestamp = value ? this.user_stage_end_timestamp : (int?)null; }
    }
    private bool ShouldSerializeuser_stage_end_timestamp() { return user_stage_end_timestampSpecified; }
    private void Resetuser_stage_end_timestamp() { user_stage_end_timestampSpecified = false; }

    /// <summary>
    /// Tag 22 is independent of battle_type: either can be present without the other, so consumers
    /// check each Specified flag.
    /// </summary>
    private int? _sub_battle_type;
    [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"sub_battle_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? sub_battle_type
    {
      get { return _sub_battle_type; }
      set { _sub_battle_type = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool sub_battle_typeSpecified
    {
      get { return _sub_battle_type != null; }
      set { if (value == (_sub_battle_type == null)) _sub_battle_type = value ? this.sub_battle_type : (int?)null; }
    }
    private bool ShouldSerializesub_battle_type() { return sub_battle_typeSpecified; }
    /// <summary>
    /// Resets only this field and leaves battle_type untouched.
    /// </summary>
    private void Resetsub_battle_type() { sub_battle_typeSpecified = false; }

    /// <summary>
    /// Starts null. Fields whose tags this class does not declare are kept here when read and
    /// written back out on encode, so passing a message through this class preserves them.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Delegates to protobuf-net, which creates the store on demand only when createIfMissing is
    /// true and otherwise returns whatever exists, possibly null.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Every member is an optional int with a tag from 1 to 15, so each present field costs a
  /// one-byte key plus its varint value.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbFightRule")]
  public class pbFightRule : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Tag 1 uses key byte 0x08. For example, time = 30 encodes as 0x08 0x1E.
    /// </summary>
    private int? _time;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? time
    {
      get { return _time; }
      set { _time = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool timeSpecified
    {
      get { return _time != null; }
      // A true request on a null time copies the still-null value, so presence only appears once
      // time is assigned.
      set { if (value == (_time == null)) _time = value ? this.time : (int?)null; }
    }
    private bool ShouldSerializetime() { return timeSpecified; }
    private void Resettime() { timeSpecified = false; }

    /// <summary>
    /// Tag 2 uses key byte 0x10. Zero and null are different states, because ShouldSerialize tests
    /// only for null.
    /// </summary>
    private int? _item_visual;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"item_visual", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? item_visual
    {
      get { return _item_visual; }
      set { _item_visual = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool item_visualSpecified
    {
      get { return _item_visual != null; }
      set { if (value == (_item_visual == null)) _item_visual = value ? this.item_visual : (int?)null; }
    }
    private bool ShouldSerializeitem_visual() { return item_visualSpecified; }
    private void Resetitem_visual() { item_visualSpecified = false; }

    private int? _hp_visual;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"hp_visual", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? hp_visual
    {
      get { return _hp_visual; }
      set { _hp_visual = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool hp_visualSpecified
    {
      get { return _hp_visual != null; }
      set { if (value == (_hp_visual == null)) _hp_visual = value ? this.hp_visual : (int?)null; }
    }
    private bool ShouldSerializehp_visual() { return hp_visualSpecified; }
    private void Resethp_visual() { hp_visualSpecified = false; }

    /// <summary>
    /// Tag 4 uses key byte 0x20. Nothing in this class checks the value against hp_visual or any
    /// other field.
    /// </summary>
    private int? _hp_limit;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"hp_limit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? hp_limit
    {
      get { return _hp_limit; }
      set { _hp_limit = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool hp_limitSpecified
    {
      get { return _hp_limit != null; }
      set { if (value == (_hp_limit == null)) _hp_limit = value ? this.hp_limit : (int?)null; }
    }
    private bool ShouldSerializehp_limit() { return hp_limitSpecified; }
    /// <summary>
    /// Returns hp_limit to null, so the next encode omits tag 4.
    /// </summary>
    private void Resethp_limit() { hp_limitSpecified = false; }

    private int? _act_skill;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"act_skill", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? act_skill
    {
      get { return _act_skill; }
      set { _act_skill = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool act_skillSpecified
    {
      get { return _act_skill != null; }
      set { if (value == (_act_skill == null)) _act_skill = value ? this.act_skill : (int?)null; }
    }
    private bool ShouldSerializeact_skill() { return act_skillSpecified; }
    private void Resetact_skill() { act_skillSpecified = false; }

    private int? _pass_skill;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"pass_skill", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? pass_skill
    {
      get { return _pass_skill; }
      set { _pass_skill = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool pass_skillSpecified
    {
      get { return _pass_skill != null; }
      set { if (value == (_pass_skill == null)) _pass_skill = value ? this.pass_skill : (int?)null; }
    }
    private bool ShouldSerializepass_skill() { return pass_skillSpecified; }
    private void Resetpass_skill() { pass_skillSpecified = false; }

    /// <summary>
    /// Tag 7 uses key byte 0x38. The value is copied as given, with no range check on set.
    /// </summary>
    private int? _ack_num;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"ack_num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? ack_num
    {
      get { return _ack_num; }
      set { _ack_num = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool ack_numSpecified
    {
      get { return _ack_num != null; }
      set { if (value == (_ack_num == null)) _ack_num = value ? this.ack_num : (int?)null; }
    }
    private bool ShouldSerializeack_num() { return ack_numSpecified; }
    private void Resetack_num() { ack_numSpecified = false; }

    private int? _heal_num;
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"heal_num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? heal_num
    {
      get { return _heal_num; }
      set { _heal_num = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool heal_numSpecified
    {
      get { return _heal_num != null; }
      set { if (value == (_heal_num == null)) _heal_num = value ? this.heal_num : (int?)null; }
    }
    private bool ShouldSerializeheal_num() { return heal_numSpecified; }
    private void Resetheal_num() { heal_numSpecified = false; }

    /// <summary>
    /// The shield fields at tags 9 and 10 are stored independently. Setting one never changes the
    /// other.
    /// </summary>
    private int? _shield_num;
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"shield_num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? shield_num
    {
      get { return _shield_num; }
      set { _shield_num = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool shield_numSpecified
    {
      get { return _shield_num != null; }
      set { if (value == (_shield_num == null)) _shield_num = value ? this.shield_num : (int?)null; }
    }
    private bool ShouldSerializeshield_num() { return shield_numSpecified; }
    private void Resetshield_num() { shield_numSpecified = false; }

    private int? _shield_limit;
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"shield_limit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? shield_limit
    {
      get { return _shield_limit; }
      set { _shield_limit = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool shield_limitSpecified
    {
      get { return _shield_limit != null; }
      set { if (value == (_shield_limit == null)) _shield_limit = value ? this.shield_limit : (int?)null; }
    }
    private bool ShouldSerializeshield_limit() { return shield_limitSpecified; }
    private void Resetshield_limit() { shield_limitSpecified = false; }

    /// <summary>
    /// Tag 11 uses key byte 0x58. For example, dice = 6 encodes as 0x58 0x06.
    /// </summary>
    private int? _dice;
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"dice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? dice
    {
      get { return _dice; }
      set { _dice = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool diceSpecified
    {
      get { return _dice != null; }
      set { if (value == (_dice == null)) _dice = value ? this.dice : (int?)null; }
    }
    private bool ShouldSerializedice() { return diceSpecified; }
    private void Resetdice() { diceSpecified = false; }

    private int? _theme;
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"theme", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? theme
    {
      get { return _theme; }
      set { _theme = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool themeSpecified
    {
      get { return _theme != null; }
      set { if (value == (_theme == null)) _theme = value ? this.theme : (int?)null; }
    }
    private bool ShouldSerializetheme() { return themeSpecified; }
    private void Resettheme() { themeSpecified = false; }

    /// <summary>
    /// Tag 13 uses key byte 0x68. An int rather than a bool, so any value including 0 is sent once
    /// assigned.
    /// </summary>
    private int? _robot;
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"robot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? robot
    {
      get { return _robot; }
      set { _robot = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool robotSpecified
    {
      get { return _robot != null; }
      set { if (value == (_robot == null)) _robot = value ? this.robot : (int?)null; }
    }
    private bool ShouldSerializerobot() { return robotSpecified; }
    private void Resetrobot() { robotSpecified = false; }

    private int? _prop_back_clear;
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"prop_back_clear", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? prop_back_clear
    {
      get { return _prop_back_clear; }
      set { _prop_back_clear = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool prop_back_clearSpecified
    {
      get { return _prop_back_clear != null; }
      set { if (value == (_prop_back_clear == null)) _prop_back_clear = value ? this.prop_back_clear : (int?)null; }
    }
    private bool ShouldSerializeprop_back_clear() { return prop_back_clearSpecified; }
    private void Resetprop_back_clear() { prop_back_clearSpecified = false; }

    /// <summary>
    /// Tag 15 is the largest tag with a one-byte key: 0x78 ((15 &lt;&lt; 3) | 0).
    /// </summary>
    private int? _event_prop_back_clear;
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"event_prop_back_clear", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? event_prop_back_clear
    {
      get { return _event_prop_back_clear; }
      set { _event_prop_back_clear = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool event_prop_back_clearSpecified
    {
      get { return _event_prop_back_clear != null; }
      set { if (value == (_event_prop_back_clear == null)) _event_prop_back_clear = value ? this.event_prop_back_clear : (int?)null; }
    }
    private bool ShouldSerializeevent_prop_back_clear() { return event_prop_back_clearSpecified; }
    /// <summary>
    /// Like every Reset method here, it goes through the Specified setter, which writes null only
    /// when the field was present.
    /// </summary>
    private void Resetevent_prop_back_clear() { event_prop_back_clearSpecified = false; }

    /// <summary>
    /// Holds fields this contract does not declare when a pbFightRule is decoded, so they survive
    /// re-encoding.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A small message: an optional id plus a repeated list of pbFace. It appears in
  /// pbRubikCube.square_list.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbSquare")]
  public class pbSquare : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Tag 1 uses key byte 0x08. A square decoded without an id keeps null here, and nothing in
    /// this class requires ids to be unique within a list.
    /// </summary>
    private int? _id;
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
      get { return _id != null; }
      // Presence changes only when the requested state differs from the current one. Turning it on
      // while id is null leaves id null.
      set { if (value == (_id == null)) _id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() { return idSpecified; }
    private void Resetid() { idSpecified = false; }

    /// <summary>
    /// Tag 2 entries are length-delimited under key 0x12 and appended in wire order. The list
    /// object is fixed for the life of the square.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbFace> _face_list = new global::System.Collections.Generic.List<pbFace>();
    [global::ProtoBuf.ProtoMember(2, Name=@"face_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbFace> face_list
    {
      get { return _face_list; }
    }

    /// <summary>
    /// Keeps fields of a pbSquare that this contract does not declare so they are written back on
    /// encode.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
