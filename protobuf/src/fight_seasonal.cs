/*
 * Declares four protobuf-net message contracts: a season status message, a paged ranking message
 * holding a list of nested user entries, the user entry itself, and a message carrying a single
 * optional id. Each optional scalar sits in a nullable field, and null means the field is absent
 * from the wire. Its Specified flag and its ShouldSerialize and Reset helpers all derive from that
 * null check, so protobuf-net writes a tag only when a value is set. Repeated fields are read-only
 * lists that deserialization appends into. Every class keeps an extension object so unmapped tags
 * survive a read-write round trip.
 */
namespace protobuf
{
  /// <summary>
  /// Name sets the message name protobuf-net reports for this contract. Wire compatibility rests on
  /// the tag numbers in the ProtoMember attributes, not on class or member names.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbFightSeasonInfo")]
  public class pbFightSeasonInfo : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Backing field for tag 1. Null stands for "not sent", which is distinct from a sent 0, so a
    /// decoded message can tell the two apart.
    /// </summary>
    private int? _id;
    private int? _stage;
    private int? _left_time;
    private int? _score;
    private int? _max_score;
    private int? _fight_count;
    private int? _win_count;
    /// <summary>
    /// Readonly and created up front, so the recv_list getter never returns null. Callers fill it
    /// with Add, and protobuf-net appends decoded items to this same instance.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _recv_list = new global::System.Collections.Generic.List<int>();
    private int? _ticket;
    private int? _my_rank;

    /// <summary>
    /// TwosComplement writes a plain varint. Small non-negative values take one byte, so 5 becomes
    /// the single byte 0x05, while any negative value is sign-extended to ten bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? id
    {
      get { return _id; }
      set { _id = value; }
    }
    /// <summary>
    /// XmlIgnore and Browsable(false) keep this helper flag out of XML output and property grids.
    /// It is derived from id and has no storage of its own.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool idSpecified
    {
      get { return id != null; }
      // Acts only when the flag would change. Assigning false to a set id clears it to null.
      // Assigning true to a null id copies this.id, which is still null, so the flag still reads
      // false. Trace: with id = 7, idSpecified = false gives id = null; with id = null,
      // idSpecified = true leaves id = null.
      set { if (value == (id == null)) id = value ? this.id : (int?)null; }
    }
    /// <summary>
    /// protobuf-net looks for ShouldSerialize plus the member name and skips the tag when it
    /// returns false, so a null id writes nothing.
    /// </summary>
    private bool ShouldSerializeid() { return idSpecified; }
    /// <summary>
    /// Reset plus the member name is the matching convention for restoring the default, which here
    /// clears id to null.
    /// </summary>
    private void Resetid() { idSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"stage", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? stage
    {
      get { return _stage; }
      set { _stage = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool stageSpecified
    {
      get { return stage != null; }
      set { if (value == (stage == null)) stage = value ? this.stage : (int?)null; }
    }
    private bool ShouldSerializestage() { return stageSpecified; }
    private void Resetstage() { stageSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"left_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? left_time
    {
      get { return _left_time; }
      set { _left_time = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool left_timeSpecified
    {
      get { return left_time != null; }
      // Same guard as the other flags: only false on a set left_time has an effect, turning it
      // back to null.
      set { if (value == (left_time == null)) left_time = value ? this.left_time : (int?)null; }
    }
    private bool ShouldSerializeleft_time() { return left_timeSpecified; }
    private void Resetleft_time() { left_timeSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? score
    {
      get { return _score; }
      set { _score = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool scoreSpecified
    {
      get { return score != null; }
      set { if (value == (score == null)) score = value ? this.score : (int?)null; }
    }
    private bool ShouldSerializescore() { return scoreSpecified; }
    private void Resetscore() { scoreSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"max_score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? max_score
    {
      get { return _max_score; }
      set { _max_score = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool max_scoreSpecified
    {
      get { return max_score != null; }
      set { if (value == (max_score == null)) max_score = value ? this.max_score : (int?)null; }
    }
    private bool ShouldSerializemax_score() { return max_scoreSpecified; }
    private void Resetmax_score() { max_scoreSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"fight_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? fight_count
    {
      get { return _fight_count; }
      set { _fight_count = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool fight_countSpecified
    {
      get { return fight_count != null; }
      set { if (value == (fight_count == null)) fight_count = value ? this.fight_count : (int?)null; }
    }
    private bool ShouldSerializefight_count() { return fight_countSpecified; }
    private void Resetfight_count() { fight_countSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"win_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? win_count
    {
      get { return _win_count; }
      set { _win_count = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool win_countSpecified
    {
      get { return win_count != null; }
      set { if (value == (win_count == null)) win_count = value ? this.win_count : (int?)null; }
    }
    private bool ShouldSerializewin_count() { return win_countSpecified; }
    private void Resetwin_count() { win_countSpecified = false; }
    
    /// <summary>
    /// No IsPacked option is set, so each int is written under its own tag 8 varint. Three entries
    /// therefore cost three tag-value pairs, and an empty list writes nothing.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, Name = @"recv_list", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> recv_list
    {
      // Getter only, so the list can be changed in place but never replaced. There is no Specified
      // or ShouldSerialize pair because an empty list already writes nothing.
      get { return _recv_list; }
    }

    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"ticket", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? ticket
    {
      get { return _ticket; }
      set { _ticket = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool ticketSpecified
    {
      get { return ticket != null; }
      set { if (value == (ticket == null)) ticket = value ? this.ticket : (int?)null; }
    }
    private bool ShouldSerializeticket() { return ticketSpecified; }
    private void Resetticket() { ticketSpecified = false; }
    
    /// <summary>
    /// pbFightSeasonRank also declares my_rank, under tag 2 there. Tag numbers are scoped to each
    /// message, so the two do not clash.
    /// </summary>
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"my_rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? my_rank
    {
      get { return _my_rank; }
      set { _my_rank = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool my_rankSpecified
    {
      get { return my_rank != null; }
      set { if (value == (my_rank == null)) my_rank = value ? this.my_rank : (int?)null; }
    }
    private bool ShouldSerializemy_rank() { return my_rankSpecified; }
    private void Resetmy_rank() { my_rankSpecified = false; }
    /// <summary>
    /// Holds tags this class does not map. They are captured during deserialization and written
    /// back out on re-serialization.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Explicit IExtensible member, reachable only through the interface. The helper creates the
    /// store on demand when createIfMissing is true; otherwise it can return null while nothing has
    /// been captured.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Combines four optional integers with a repeated list of nested pbFightSeasonUser messages in
  /// tag 5.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbFightSeasonRank")]
  public class pbFightSeasonRank : global::ProtoBuf.IExtensible
  {
    private int? _type;
    private int? _my_rank;
    private int? _page;
    private int? _max_page;
    /// <summary>
    /// Readonly list of nested messages. It starts empty, so a message with no entries writes no
    /// tag 5 at all.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbFightSeasonUser> _user_list = new global::System.Collections.Generic.List<pbFightSeasonUser>();
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? type
    {
      get { return _type; }
      set { _type = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool typeSpecified
    {
      get { return type != null; }
      set { if (value == (type == null)) type = value ? this.type : (int?)null; }
    }
    private bool ShouldSerializetype() { return typeSpecified; }
    private void Resettype() { typeSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"my_rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? my_rank
    {
      get { return _my_rank; }
      set { _my_rank = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool my_rankSpecified
    {
      get { return my_rank != null; }
      set { if (value == (my_rank == null)) my_rank = value ? this.my_rank : (int?)null; }
    }
    private bool ShouldSerializemy_rank() { return my_rankSpecified; }
    private void Resetmy_rank() { my_rankSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"page", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? page
    {
      get { return _page; }
      set { _page = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool pageSpecified
    {
      get { return page != null; }
      set { if (value == (page == null)) page = value ? this.page : (int?)null; }
    }
    private bool ShouldSerializepage() { return pageSpecified; }
    private void Resetpage() { pageSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"max_page", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? max_page
    {
      get { return _max_page; }
      set { _max_page = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool max_pageSpecified
    {
      get { return max_page != null; }
      set { if (value == (max_page == null)) max_page = value ? this.max_page : (int?)null; }
    }
    private bool ShouldSerializemax_page() { return max_pageSpecified; }
    private void Resetmax_page() { max_pageSpecified = false; }
    
    /// <summary>
    /// DataFormat.Default on a message type writes each pbFightSeasonUser as a length-prefixed
    /// sub-message under tag 5, one per entry, in list order.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, Name = @"user_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbFightSeasonUser> user_list
    {
      get { return _user_list; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Mixes nullable integers with two reference-type strings whose absence is likewise marked by
  /// null.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbFightSeasonUser")]
  public class pbFightSeasonUser : global::ProtoBuf.IExtensible
  {
    private int? _id;
    /// <summary>
    /// A string needs no Nullable wrapper because a null reference already means absent. Any
    /// non-null string counts as set and is written.
    /// </summary>
    private string _name;
    private string _region;        
    private int? _value;
    private int? _score; 
    private int? _win_rate;
    private int? _player_id;
    private int? _tower_id;
    private int? _dice;
    private int? _lv;
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? id
    {
      get { return _id; }
      set { _id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool idSpecified
    {
      get { return id != null; }
      set { if (value == (id == null)) id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() { return idSpecified; }
    private void Resetid() { idSpecified = false; }
    
    /// <summary>
    /// DataFormat.Default for a string means UTF-8 bytes behind a length prefix.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string name
    {
      get { return _name; }
      set { _name = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool nameSpecified
    {
      get { return name != null; }
      // Assigning false to a set name clears it; assigning true to a null name leaves it null, so
      // the flag stays false.
      set { if (value == (name == null)) name = value ? this.name : (string)null; }
    }
    private bool ShouldSerializename() { return nameSpecified; }
    private void Resetname() { nameSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"region", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string region
    {
      get { return _region; }
      set { _region = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool regionSpecified
    {
      get { return region != null; }
      set { if (value == (region == null)) region = value ? this.region : (string)null; }
    }
    private bool ShouldSerializeregion() { return regionSpecified; }
    private void Resetregion() { regionSpecified = false; }
    
    /// <summary>
    /// The property is named value, which collides with the implicit value parameter of every
    /// setter in this class.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? value
    {
      // Here value is the setter's int? parameter, not the property, so this stores the incoming
      // number.
      get { return _value; }
      set { _value = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool valueSpecified
    {
      get { return value != null; }
      // Inside this setter the bare value is the bool being assigned, so this.value is needed to
      // reach the int? property. With this.value = 3, assigning false makes the test false ==
      // false true and stores null.
      set { if (value == (this.value == null)) this.value = value ? this.value : (int?)null; }
    }
    private bool ShouldSerializevalue() { return valueSpecified; }
    private void Resetvalue() { valueSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? score
    {
      get { return _score; }
      set { _score = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool scoreSpecified
    {
      get { return score != null; }
      set { if (value == (score == null)) score = value ? this.score : (int?)null; }
    }
    private bool ShouldSerializescore() { return scoreSpecified; }
    private void Resetscore() { scoreSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"win_rate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? win_rate
    {
      get { return _win_rate; }
      set { _win_rate = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool win_rateSpecified
    {
      get { return win_rate != null; }
      set { if (value == (win_rate == null)) win_rate = value ? this.win_rate : (int?)null; }
    }
    private bool ShouldSerializewin_rate() { return win_rateSpecified; }
    private void Resetwin_rate() { win_rateSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"player_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? player_id
    {
      get { return _player_id; }
      set { _player_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool player_idSpecified
    {
      get { return player_id != null; }
      set { if (value == (player_id == null)) player_id = value ? this.player_id : (int?)null; }
    }
    private bool ShouldSerializeplayer_id() { return player_idSpecified; }
    private void Resetplayer_id() { player_idSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"tower_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? tower_id
    {
      get { return _tower_id; }
      set { _tower_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool tower_idSpecified
    {
      get { return tower_id != null; }
      set { if (value == (tower_id == null)) tower_id = value ? this.tower_id : (int?)null; }
    }
    private bool ShouldSerializetower_id() { return tower_idSpecified; }
    private void Resettower_id() { tower_idSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"dice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? dice
    {
      get { return _dice; }
      set { _dice = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool diceSpecified
    {
      get { return dice != null; }
      set { if (value == (dice == null)) dice = value ? this.dice : (int?)null; }
    }
    private bool ShouldSerializedice() { return diceSpecified; }
    private void Resetdice() { diceSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"lv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? lv
    {
      get { return _lv; }
      set { _lv = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool lvSpecified
    {
      get { return lv != null; }
      set { if (value == (lv == null)) lv = value ? this.lv : (int?)null; }
    }
    private bool ShouldSerializelv() { return lvSpecified; }
    private void Resetlv() { lvSpecified = false; }
    /// <summary>
    /// Keeps unmapped tags read for a user entry so they are written back out on re-serialization.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Carries a single optional id. With id null, and no extension data captured, the encoded
  /// message is zero bytes long.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbFightSeasonGetReward")]
  public class pbFightSeasonGetReward : global::ProtoBuf.IExtensible
  {
    private int? _id;    
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? id
    {
      get { return _id; }
      set { _id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool idSpecified
    {
      get { return id != null; }
      set { if (value == (id == null)) id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() { return idSpecified; }
    private void Resetid() { idSpecified = false; }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
