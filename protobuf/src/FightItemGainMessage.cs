/*
 * Defines two protobuf-net message contracts: a wrapper holding a list of entries, and the entry
 * itself, which has an optional id and count. The wrapper writes each pbBagConsumeProp in list
 * order under tag 9. Each entry writes only the fields that hold a value.
 */
using System;
using System.Collections.Generic;
namespace protobuf
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="pbBagConsumePropdata")]
  public class pbBagConsumePropdata : global::ProtoBuf.IExtensible
  {
    public pbBagConsumePropdata() {}

    /// <summary>
    /// Readonly and created with the object, so list is never null; reading a message appends into
    /// this same instance, and an empty list writes nothing.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbBagConsumeProp> _list = new global::System.Collections.Generic.List<pbBagConsumeProp>();
    [global::ProtoBuf.ProtoMember(9, Name="list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<pbBagConsumeProp> list
    {
      get { return _list; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Keeps fields whose tags this contract does not declare, so they survive a read and rewrite;
    /// the store is created only when createIfMissing is true.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="pbBagConsumeProp")]
  public class pbBagConsumeProp : global::ProtoBuf.IExtensible
  {
    private int? _id;
    private int? _num;
    private global::ProtoBuf.IExtension extensionObject;

    public pbBagConsumeProp() {}
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
      // Only clearing has an effect. With id 5, setting false makes id null; setting true while id
      // is null assigns the still-null id back, so it stays unset.
      set { if (value == (_id== null)) _id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() { return idSpecified; }
    private void Resetid() { idSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? num
    {
      get { return _num; }
      set { _num = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool numSpecified
    {
      get { return _num != null; }
      set { if (value == (_num== null)) _num = value ? this.num : (int?)null; }
    }
    private bool ShouldSerializenum() { return numSpecified; }
    private void Resetnum() { numSpecified = false; }
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
