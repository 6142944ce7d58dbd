/*
 * Declares two small protobuf-net contracts, one with an optional type and id and the other with
 * an optional cell and goods_id. Each field is a nullable int, so null means absent. The paired
 * Specified property reports whether a value is present, the ShouldSerialize method lets
 * protobuf-net skip unset fields, and the Reset method clears a field. Unknown tags read from the
 * wire are kept in each object's extension store.
 */
using System;
namespace protobuf
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="pbFightSettingBuy")]

  public class pbFightSettingBuy : global::ProtoBuf.IExtensible
  {
    public pbFightSettingBuy() {}
    
    private int? _type;
    /// <summary>
    /// TwosComplement writes the value as a plain varint, so a negative value costs ten bytes on
    /// the wire.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? type
    {
      get { return _type; }
      set { _type = value; }
    }
    /// <summary>
    /// XmlIgnore and Browsable(false) keep this presence flag out of XML serialization and property
    /// grids, so only the value itself shows there.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool typeSpecified
    {
      get { return _type != null; }
      // Setting false on a set field nulls it; setting true cannot invent a value, because it only
      // reassigns the current null.
      set { if (value == (_type== null)) _type = value ? this.type : (int?)null; }
    }
    /// <summary>
    /// protobuf-net calls this by naming convention, so type is written only when it is non-null; a
    /// zero that was assigned explicitly is still written.
    /// </summary>
    private bool ShouldSerializetype() { return typeSpecified; }
    private void Resettype() { typeSpecified = false; }
    
    private int? _id;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
      set { if (value == (_id== null)) _id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() { return idSpecified; }
    private void Resetid() { idSpecified = false; }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="pbFightGoodsChange")]
  public class pbFightGoodsChange : global::ProtoBuf.IExtensible
  {
    public pbFightGoodsChange() {}
    
    private int? _cell;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="cell", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? cell
    {
      get { return _cell; }
      set { _cell = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool cellSpecified
    {
      get { return _cell != null; }
      // With cell 3, setting cellSpecified to false leaves cell null; setting cellSpecified to
      // true afterwards still leaves it null.
      set { if (value == (_cell== null)) _cell = value ? this.cell : (int?)null; }
    }
    private bool ShouldSerializecell() { return cellSpecified; }
    private void Resetcell() { cellSpecified = false; }
    
    private int? _goods_id;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="goods_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? goods_id
    {
      get { return _goods_id; }
      set { _goods_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool goods_idSpecified
    {
      get { return _goods_id != null; }
      set { if (value == (_goods_id== null)) _goods_id = value ? this.goods_id : (int?)null; }
    }
    private bool ShouldSerializegoods_id() { return goods_idSpecified; }
    private void Resetgoods_id() { goods_idSpecified = false; }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
