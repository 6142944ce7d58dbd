#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::ProtoBuf;
using scg = global::System.Collections.Generic;
namespace protobuf {
  #region Messages

  /// <summary>
  /// The Name given to ProtoContract is the message name protobuf-net uses, for example when it
  /// emits a schema. The wire format carries only field numbers, so renaming the class or a
  /// property leaves the bytes unchanged, while renumbering a ProtoMember breaks compatibility with
  /// data already written.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbUser")]
  public class pbUser : pb::IExtensible {
    /// <summary>
    /// Null means the field was neither received nor set. A received 0 is kept as 0, which a plain
    /// int could not tell apart from absent.
    /// </summary>
    private int? _id;
    /// <summary>
    /// Field 1 is written as a varint under TwosComplement. For example, id = 150 becomes tag byte
    /// 0x08 ((1 &lt;&lt; 3) | 0) followed by 0x96 0x01. A negative id is sign-extended to 64 bits
    /// and takes 10 bytes, because TwosComplement does not zigzag-encode.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? id {
      get { return _id; }
      set { _id = value; }
    }
    /// <summary>
    /// XmlIgnore keeps XmlSerializer from treating the flag as data of its own, and
    /// Browsable(false) hides it from designer property grids.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool idSpecified {
      // Presence is read straight from the backing field, so the flag can never disagree with the
      // value.
      get { return _id != null; }
      // Only assigning false to a field that holds a value changes anything. With _id = 7, (_id ==
      // null) is false, the test matches and _id becomes null. Assigning false to an absent field,
      // or true to a present one, fails the test and leaves the value as it was.
      set { if (value == (_id == null)) _id = value ? this.id : (int?)null; }
    }
    /// <summary>
    /// protobuf-net calls this by its name pattern before writing field 1. A false result leaves
    /// the field off the wire entirely, not written as zero.
    /// </summary>
    private bool ShouldSerializeid() { return idSpecified; }
    /// <summary>
    /// protobuf-net calls this by name to reset the member. It goes through the Specified setter,
    /// which turns a present value into null.
    /// </summary>
    private void Resetid() { idSpecified = false; }

    /// <summary>
    /// default(string) is null, so a new message starts with nickname absent. Any non-null string,
    /// including an empty one, counts as present and is written.
    /// </summary>
    private string _nickname = default(string);
    /// <summary>
    /// Strings use the length-delimited wire type: tag byte 0x12 ((2 &lt;&lt; 3) | 2), then the
    /// UTF-8 byte count as a varint, then the bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"nickname", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string nickname {
      get { return _nickname; }
      set { _nickname = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool nicknameSpecified {
      get { return _nickname != null; }
      set { if (value == (_nickname == null)) _nickname = value ? this.nickname : (string)null; }
    }
    private bool ShouldSerializenickname() { return nicknameSpecified; }
    private void Resetnickname() { nicknameSpecified = false; }

    private int? _diamond;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"diamond", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? diamond {
      get { return _diamond; }
      set { _diamond = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool diamondSpecified {
      get { return _diamond != null; }
      set { if (value == (_diamond == null)) _diamond = value ? this.diamond : (int?)null; }
    }
    private bool ShouldSerializediamond() { return diamondSpecified; }
    private void Resetdiamond() { diamondSpecified = false; }

    /// <summary>
    /// FixedSize makes this a fixed64 field. A present value always costs tag byte 0x21 ((4
    /// &lt;&lt; 3) | 1) plus exactly 8 little-endian bytes, so gold = 1 takes 9 bytes, the same as
    /// the largest ulong.
    /// </summary>
    private ulong? _gold;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"gold", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    public ulong? gold {
      get { return _gold; }
      set { _gold = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool goldSpecified {
      get { return _gold != null; }
      set { if (value == (_gold == null)) _gold = value ? this.gold : (ulong?)null; }
    }
    private bool ShouldSerializegold() { return goldSpecified; }
    private void Resetgold() { goldSpecified = false; }

    private int? _lv;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"lv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? lv {
      get { return _lv; }
      set { _lv = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool lvSpecified {
      get { return _lv != null; }
      set { if (value == (_lv == null)) _lv = value ? this.lv : (int?)null; }
    }
    private bool ShouldSerializelv() { return lvSpecified; }
    private void Resetlv() { lvSpecified = false; }

    private int? _exp;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? exp {
      get { return _exp; }
      set { _exp = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool expSpecified {
      get { return _exp != null; }
      set { if (value == (_exp == null)) _exp = value ? this.exp : (int?)null; }
    }
    private bool ShouldSerializeexp() { return expSpecified; }
    private void Resetexp() { expSpecified = false; }

    private int? _next_change_name;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"next_change_name", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? next_change_name {
      get { return _next_change_name; }
      set { _next_change_name = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool next_change_nameSpecified {
      get { return _next_change_name != null; }
      set { if (value == (_next_change_name == null)) _next_change_name = value ? this.next_change_name : (int?)null; }
    }
    private bool ShouldSerializenext_change_name() { return next_change_nameSpecified; }
    private void Resetnext_change_name() { next_change_nameSpecified = false; }

    /// <summary>
    /// Like the other counters, this is a signed 32-bit value. A negative count is accepted as
    /// written, since nothing here checks its range.
    /// </summary>
    private int? _change_nickname_times;
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"change_nickname_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? change_nickname_times {
      get { return _change_nickname_times; }
      set { _change_nickname_times = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool change_nickname_timesSpecified {
      get { return _change_nickname_times != null; }
      set { if (value == (_change_nickname_times == null)) _change_nickname_times = value ? this.change_nickname_times : (int?)null; }
    }
    private bool ShouldSerializechange_nickname_times() { return change_nickname_timesSpecified; }
    private void Resetchange_nickname_times() { change_nickname_timesSpecified = false; }

    /// <summary>
    /// In pbUser, desc is field 9, and each field number can appear only once within this contract.
    /// A new member must take a number from 12 up.
    /// </summary>
    private string _desc = default(string);
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string desc {
      get { return _desc; }
      set { _desc = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool descSpecified {
      get { return _desc != null; }
      set { if (value == (_desc == null)) _desc = value ? this.desc : (string)null; }
    }
    private bool ShouldSerializedesc() { return descSpecified; }
    private void Resetdesc() { descSpecified = false; }

    private int? _first_gacha;
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"first_gacha", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? first_gacha {
      get { return _first_gacha; }
      set { _first_gacha = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool first_gachaSpecified {
      get { return _first_gacha != null; }
      set { if (value == (_first_gacha == null)) _first_gacha = value ? this.first_gacha : (int?)null; }
    }
    private bool ShouldSerializefirst_gacha() { return first_gachaSpecified; }
    private void Resetfirst_gacha() { first_gachaSpecified = false; }

    private int? _create_time;
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"create_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? create_time {
      get { return _create_time; }
      set { _create_time = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool create_timeSpecified {
      get { return _create_time != null; }
      set { if (value == (_create_time == null)) _create_time = value ? this.create_time : (int?)null; }
    }
    private bool ShouldSerializecreate_time() { return create_timeSpecified; }
    private void Resetcreate_time() { create_timeSpecified = false; }

    /// <summary>
    /// This starts null. GetExtensionObject creates it only when called with createIfMissing true,
    /// so a message that never met unknown fields carries no extension storage.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// This is an explicit IExtensible implementation, so it is reachable only through the
    /// interface. protobuf-net uses it to hold unrecognised fields while reading and to emit them
    /// again while writing.
    /// </summary>
    global::ProtoBuf.IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// pbUserCard reuses several names from pbUser under other numbers: lv is field 3 here and 5 in
  /// pbUser, and desc is 4 here and 9 there. Bytes of one message parsed as the other would
  /// therefore land values in the wrong properties.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbUserCard")]
  public class pbUserCard : pb::IExtensible {
    private int? _id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? id {
      get { return _id; }
      set { _id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool idSpecified {
      get { return _id != null; }
      // This follows the same rule as pbUser.idSpecified: only setting false on a present value
      // changes state, and it clears the value to null.
      set { if (value == (_id == null)) _id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() { return idSpecified; }
    private void Resetid() { idSpecified = false; }

    private string _nickname = default(string);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"nickname", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string nickname {
      get { return _nickname; }
      set { _nickname = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool nicknameSpecified {
      get { return _nickname != null; }
      set { if (value == (_nickname == null)) _nickname = value ? this.nickname : (string)null; }
    }
    private bool ShouldSerializenickname() { return nicknameSpecified; }
    private void Resetnickname() { nicknameSpecified = false; }

    private int? _lv;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"lv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? lv {
      get { return _lv; }
      set { _lv = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool lvSpecified {
      get { return _lv != null; }
      set { if (value == (_lv == null)) _lv = value ? this.lv : (int?)null; }
    }
    private bool ShouldSerializelv() { return lvSpecified; }
    private void Resetlv() { lvSpecified = false; }

    private string _desc = default(string);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string desc {
      get { return _desc; }
      set { _desc = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool descSpecified {
      get { return _desc != null; }
      set { if (value == (_desc == null)) _desc = value ? this.desc : (string)null; }
    }
    private bool ShouldSerializedesc() { return descSpecified; }
    private void Resetdesc() { descSpecified = false; }

    /// <summary>
    /// player_id is a separate field from id (field 1), so a card can carry both numbers, and
    /// either may be absent on its own.
    /// </summary>
    private int? _player_id;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"player_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? player_id {
      get { return _player_id; }
      set { _player_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool player_idSpecified {
      get { return _player_id != null; }
      set { if (value == (_player_id == null)) _player_id = value ? this.player_id : (int?)null; }
    }
    private bool ShouldSerializeplayer_id() { return player_idSpecified; }
    private void Resetplayer_id() { player_idSpecified = false; }

    private int? _tower_id;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"tower_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? tower_id {
      get { return _tower_id; }
      set { _tower_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool tower_idSpecified {
      get { return _tower_id != null; }
      set { if (value == (_tower_id == null)) _tower_id = value ? this.tower_id : (int?)null; }
    }
    private bool ShouldSerializetower_id() { return tower_idSpecified; }
    private void Resettower_id() { tower_idSpecified = false; }

    private int? _dice;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"dice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? dice {
      get { return _dice; }
      set { _dice = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool diceSpecified {
      get { return _dice != null; }
      set { if (value == (_dice == null)) _dice = value ? this.dice : (int?)null; }
    }
    private bool ShouldSerializedice() { return diceSpecified; }
    private void Resetdice() { diceSpecified = false; }

    private int? _ticket;
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"ticket", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? ticket {
      get { return _ticket; }
      set { _ticket = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool ticketSpecified {
      get { return _ticket != null; }
      set { if (value == (_ticket == null)) _ticket = value ? this.ticket : (int?)null; }
    }
    private bool ShouldSerializeticket() { return ticketSpecified; }
    private void Resetticket() { ticketSpecified = false; }

    private int? _season_rank;
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"season_rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? season_rank {
      get { return _season_rank; }
      set { _season_rank = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool season_rankSpecified {
      get { return _season_rank != null; }
      set { if (value == (_season_rank == null)) _season_rank = value ? this.season_rank : (int?)null; }
    }
    private bool ShouldSerializeseason_rank() { return season_rankSpecified; }
    private void Resetseason_rank() { season_rankSpecified = false; }

    private int? _season_score;
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"season_score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? season_score {
      get { return _season_score; }
      set { _season_score = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool season_scoreSpecified {
      get { return _season_score != null; }
      set { if (value == (_season_score == null)) _season_score = value ? this.season_score : (int?)null; }
    }
    private bool ShouldSerializeseason_score() { return season_scoreSpecified; }
    private void Resetseason_score() { season_scoreSpecified = false; }

    private int? _win_rate;
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"win_rate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? win_rate {
      get { return _win_rate; }
      set { _win_rate = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool win_rateSpecified {
      get { return _win_rate != null; }
      set { if (value == (_win_rate == null)) _win_rate = value ? this.win_rate : (int?)null; }
    }
    private bool ShouldSerializewin_rate() { return win_rateSpecified; }
    private void Resetwin_rate() { win_rateSpecified = false; }

    private int? _fans_count;
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"fans_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? fans_count {
      get { return _fans_count; }
      set { _fans_count = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool fans_countSpecified {
      get { return _fans_count != null; }
      set { if (value == (_fans_count == null)) _fans_count = value ? this.fans_count : (int?)null; }
    }
    private bool ShouldSerializefans_count() { return fans_countSpecified; }
    private void Resetfans_count() { fans_countSpecified = false; }

    /// <summary>
    /// This is held as a plain int?, not an enum, so any integer the sender writes is kept as
    /// received. The class itself puts no range on it.
    /// </summary>
    private int? _online_state;
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"online_state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? online_state {
      get { return _online_state; }
      set { _online_state = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool online_stateSpecified {
      get { return _online_state != null; }
      set { if (value == (_online_state == null)) _online_state = value ? this.online_state : (int?)null; }
    }
    private bool ShouldSerializeonline_state() { return online_stateSpecified; }
    private void Resetonline_state() { online_stateSpecified = false; }

    private int? _battle_state;
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"battle_state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? battle_state {
      get { return _battle_state; }
      set { _battle_state = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool battle_stateSpecified {
      get { return _battle_state != null; }
      set { if (value == (_battle_state == null)) _battle_state = value ? this.battle_state : (int?)null; }
    }
    private bool ShouldSerializebattle_state() { return battle_stateSpecified; }
    private void Resetbattle_state() { battle_stateSpecified = false; }

    private int? _battle_type;
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"battle_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? battle_type {
      get { return _battle_type; }
      set { _battle_type = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool battle_typeSpecified {
      get { return _battle_type != null; }
      set { if (value == (_battle_type == null)) _battle_type = value ? this.battle_type : (int?)null; }
    }
    private bool ShouldSerializebattle_type() { return battle_typeSpecified; }
    private void Resetbattle_type() { battle_typeSpecified = false; }

    /// <summary>
    /// Field 16 is the first whose tag does not fit in one byte: (16 &lt;&lt; 3) | 0 = 128 is
    /// written as the varint 0x80 0x01. Fields 16 to 19 therefore cost one more byte each than
    /// fields 1 to 15.
    /// </summary>
    private int? _battle_sub_type;
    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"battle_sub_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? battle_sub_type {
      get { return _battle_sub_type; }
      set { _battle_sub_type = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool battle_sub_typeSpecified {
      get { return _battle_sub_type != null; }
      set { if (value == (_battle_sub_type == null)) _battle_sub_type = value ? this.battle_sub_type : (int?)null; }
    }
    private bool ShouldSerializebattle_sub_type() { return battle_sub_typeSpecified; }
    private void Resetbattle_sub_type() { battle_sub_typeSpecified = false; }

    /// <summary>
    /// fight_id is fixed64 with tag (17 &lt;&lt; 3) | 1 = 137, written as 0x89 0x01. A present
    /// fight_id therefore always takes 10 bytes: 2 for the tag and 8 for the value.
    /// </summary>
    private ulong? _fight_id;
    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"fight_id", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    public ulong? fight_id {
      get { return _fight_id; }
      set { _fight_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool fight_idSpecified {
      get { return _fight_id != null; }
      set { if (value == (_fight_id == null)) _fight_id = value ? this.fight_id : (ulong?)null; }
    }
    private bool ShouldSerializefight_id() { return fight_idSpecified; }
    private void Resetfight_id() { fight_idSpecified = false; }

    private int? _relation;
    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"relation", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? relation {
      get { return _relation; }
      set { _relation = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool relationSpecified {
      get { return _relation != null; }
      set { if (value == (_relation == null)) _relation = value ? this.relation : (int?)null; }
    }
    private bool ShouldSerializerelation() { return relationSpecified; }
    private void Resetrelation() { relationSpecified = false; }

    /// <summary>
    /// season_id is the last declared field of pbUserCard. A sender's field 20 or higher lands in
    /// the extension object, not in a property.
    /// </summary>
    private int? _season_id;
    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"season_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? season_id {
      get { return _season_id; }
      set { _season_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool season_idSpecified {
      get { return _season_id != null; }
      set { if (value == (_season_id == null)) _season_id = value ? this.season_id : (int?)null; }
    }
    private bool ShouldSerializeseason_id() { return season_idSpecified; }
    private void Resetseason_id() { season_idSpecified = false; }

    /// <summary>
    /// Each pbUserCard instance has its own extension storage, filled only by protobuf-net through
    /// the interface method below.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// pbSearchUser carries two optional ints. is_search is an int?, not a bool, so both 0 and absent
  /// are possible and mean different things on the wire.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbSearchUser")]
  public class pbSearchUser : pb::IExtensible {
    private int? _user_id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? user_id {
      get { return _user_id; }
      set { _user_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool user_idSpecified {
      get { return _user_id != null; }
      set { if (value == (_user_id == null)) _user_id = value ? this.user_id : (int?)null; }
    }
    private bool ShouldSerializeuser_id() { return user_idSpecified; }
    private void Resetuser_id() { user_idSpecified = false; }

    /// <summary>
    /// Because this is TwosComplement, a value of 1 costs two bytes, tag 0x10 and 0x01. Leaving it
    /// null costs nothing.
    /// </summary>
    private int? _is_search;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"is_search", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? is_search {
      get { return _is_search; }
      set { _is_search = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool is_searchSpecified {
      get { return _is_search != null; }
      set { if (value == (_is_search == null)) _is_search = value ? this.is_search : (int?)null; }
    }
    private bool ShouldSerializeis_search() { return is_searchSpecified; }
    private void Resetis_search() { is_searchSpecified = false; }

    /// <summary>
    /// This uses the same lazy extension pattern as the other messages, so unknown fields in a
    /// search message are kept rather than dropped.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// pbNewHandList has no optional scalars, and so no Specified, ShouldSerialize or Reset members.
  /// Its only data is the repeated list.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbNewHandList")]
  public class pbNewHandList : pb::IExtensible {
    /// <summary>
    /// This is declared before the list, unlike in the other classes, but field order in a class
    /// has no effect on field numbers or wire layout.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// The list is readonly and created up front, so it is never null and the same instance lives
    /// as long as the message. Because there is no setter, protobuf-net adds decoded items to this
    /// list, so reading into an object that already holds items appends to them.
    /// </summary>
    private readonly scg::List<int> _list = new scg::List<int>();
    /// <summary>
    /// With no IsPacked, each element is written with its own tag, so list = {3, 5} becomes 0x08
    /// 0x03 0x08 0x05. An empty list writes nothing at all, so after a round trip it reads back
    /// empty, never null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"list", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public scg::List<int> list {
      // This is a getter only: callers change the contents through Add, Clear and the like, never
      // by swapping in another list.
      get { return _list; }
    }

    /// <summary>
    /// This creates or returns the extension object declared at the top of this class, on the same
    /// terms as in the other messages.
    /// </summary>
    global::ProtoBuf.IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  #endregion
}

#pragma warning restore 1591, 0612, 3021
#endregion
