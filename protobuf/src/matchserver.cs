/*
 * Declares three protobuf-net message contracts: a role with an optional id and name, a message
 * wrapping a repeated list of those roles, and a pair of optional integers named type and
 * sub_type. Optional members use the null-means-absent pattern, with Specified, ShouldSerialize
 * and Reset helpers derived from the null check. Each class keeps an extension object that
 * preserves unmapped tags.
 */
namespace protobuf
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbMatchRole")]
  public class pbMatchRole : global::ProtoBuf.IExtensible
  {
    private int? _id;
    /// <summary>
    /// Null marks the name as absent; any non-null string is written under tag 2 as length-prefixed
    /// UTF-8.
    /// </summary>
    private string _name;
    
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
      // Assigning false clears a set id to null. Assigning true cannot create a value, so a null
      // id stays null.
      set { if (value == (id == null)) id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() { return idSpecified; }
    private void Resetid() { idSpecified = false; }
    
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
      set { if (value == (name == null)) name = value ? this.name : (string)null; }
    }
    private bool ShouldSerializename() { return nameSpecified; }
    private void Resetname() { nameSpecified = false; }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbMatchSucc")]
  public class pbMatchSucc : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Readonly and initialized here, so role_list is never null. Decoding a message with roles
    /// appends them into this instance.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbMatchRole> _role_list = new global::System.Collections.Generic.List<pbMatchRole>();
    /// <summary>
    /// Each pbMatchRole is written as its own length-prefixed sub-message under tag 1. An empty
    /// list writes nothing, so the whole message encodes to zero bytes unless extension data was
    /// captured.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name = @"role_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbMatchRole> role_list
    {
      get { return _role_list; }
    }
  
    /// <summary>
    /// Unmapped tags read from the wire are kept here and written back out on re-serialization.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbMatchType")]
  public class pbMatchType : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// The two integers are independent: either can be sent without the other, and each is skipped
    /// when null.
    /// </summary>
    private int? _type;
    private int? _sub_type;
    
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
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"sub_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? sub_type
    {
      get { return _sub_type; }
      set { _sub_type = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore, global::System.ComponentModel.Browsable(false)]
    public bool sub_typeSpecified
    {
      get { return sub_type != null; }
      set { if (value == (sub_type == null)) sub_type = value ? this.sub_type : (int?)null; }
    }
    private bool ShouldSerializesub_type() { return sub_typeSpecified; }
    private void Resetsub_type() { sub_typeSpecified = false; }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
