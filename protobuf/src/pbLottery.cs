/*
 * Defines the lottery messages: pbLotteryInfo carries an optional next_time and free_times count,
 * and pbLottery carries a list of ints under show_reward plus an optional nested pbKvs reward.
 * Scalar fields use nullable ints so that an unset value is left off the wire. The nested reward
 * is written only when it is not null.
 */
using System;
using System.Collections.Generic;
namespace protobuf
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="pbLotteryInfo")]
  public class pbLotteryInfo : global::ProtoBuf.IExtensible
  {
    public pbLotteryInfo() {}
    
    private int? _next_time;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="next_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? next_time
    {
      get { return _next_time; }
      set { _next_time = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool next_timeSpecified
    {
      get { return _next_time != null; }
      // Only clearing works: next_time 100 becomes null when next_timeSpecified is set to false,
      // while setting true on a null field keeps it null.
      set { if (value == (_next_time== null)) _next_time = value ? this.next_time : (int?)null; }
    }
    private bool ShouldSerializenext_time() { return next_timeSpecified; }
    private void Resetnext_time() { next_timeSpecified = false; }
    
    private int? _free_times;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="free_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? free_times
    {
      get { return _free_times; }
      set { _free_times = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool free_timesSpecified
    {
      get { return _free_times != null; }
      set { if (value == (_free_times== null)) _free_times = value ? this.free_times : (int?)null; }
    }
    private bool ShouldSerializefree_times() { return free_timesSpecified; }
    private void Resetfree_times() { free_timesSpecified = false; }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="pbLottery")]
  public class pbLottery : global::ProtoBuf.IExtensible
  {
    public pbLottery() {}
    
    /// <summary>
    /// Never null and filled in place when read. The member has no IsPacked, so each element goes
    /// out as its own tagged varint; the list [2, 7] writes two tag-1 fields.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _show_reward = new global::System.Collections.Generic.List<int>();
    [global::ProtoBuf.ProtoMember(1, Name="show_reward", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public List<int> show_reward
    {
      get { return _show_reward; }
    }
  
    /// <summary>
    /// A null reward is left off the wire and stays null after reading a message without tag 2; a
    /// non-null reward is embedded as a length-prefixed sub-message.
    /// </summary>
    private pbKvs _reward = null;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="reward", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public pbKvs reward
    {
      get { return _reward; }
      set { _reward = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
