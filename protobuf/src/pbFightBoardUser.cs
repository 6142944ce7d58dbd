/*
 * Declares one protobuf-net message with an optional integer user_id, an optional string nickname
 * and an optional integer fight_level. Null marks a field as absent, so the ShouldSerialize
 * helpers let protobuf-net write only the fields that are set.
 */
namespace protobuf
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbFightBoardUser")]
  public class pbFightBoardUser : global::ProtoBuf.IExtensible
  {
    private int? _user_id;
    /// <summary>
    /// A string needs no Nullable wrapper: null already means absent, and a non-null nickname is
    /// written under tag 2.
    /// </summary>
    private string _nickname;
    private int? _fight_level;
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? user_id
    {
      get { return _user_id; }
      set { _user_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool user_idSpecified
    {
      get { return user_id != null; }
      // Only false has an effect on a set user_id, turning it back to null; true leaves a null
      // user_id unchanged.
      set { if (value == (user_id == null)) user_id = value ? this.user_id : (int?)null; }
    }
    private bool ShouldSerializeuser_id() { return user_idSpecified; }
    private void Resetuser_id() { user_idSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"nickname", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string nickname
    {
      get { return _nickname; }
      set { _nickname = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool nicknameSpecified
    {
      get { return nickname != null; }
      set { if (value == (nickname == null)) nickname = value ? this.nickname : (string)null; }
    }
    private bool ShouldSerializenickname() { return nicknameSpecified; }
    private void Resetnickname() { nicknameSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"fight_level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? fight_level
    {
      get { return _fight_level; }
      set { _fight_level = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool fight_levelSpecified
    {
      get { return fight_level != null; }
      set { if (value == (fight_level == null)) fight_level = value ? this.fight_level : (int?)null; }
    }
    private bool ShouldSerializefight_level() { return fight_levelSpecified; }
    private void Resetfight_level() { fight_levelSpecified = false; }
    /// <summary>
    /// Stores unmapped tags captured while reading so they are written back out on
    /// re-serialization.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
