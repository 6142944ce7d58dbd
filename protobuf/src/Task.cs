/*
 * Declares protobuf-net message contracts for task updates, task rewards and a fight shop, for
 * serialization with protobuf-net. pbTaskUpdate carries a list of pbTask entries and a separate
 * list of ints under del_list. pbTaskReward pairs an optional task_id with a list of pbKv items.
 * pbFightShopInfo wraps a list of pbFightShopGoods, and pbFightShopBuy carries a single optional
 * id. Every scalar field is a nullable int where null means the field is absent, and every class
 * keeps unknown wire fields through its extension object.
 */
#pragma warning disable CS1591, CS0612, CS3021
namespace protobuf
{
  /// <summary>
  /// The numbers in ProtoMember attributes are the wire tags, so renumbering fields breaks
  /// compatibility with peers that already use these tags.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name = @"pbTaskUpdate")]
  [global::System.Serializable]
  public class pbTaskUpdate : global::ProtoBuf.IExtensible
  {
        /// <summary>
        /// Holds any unknown fields read during deserialization, so they can be written back out
        /// again. It stays null until GetExtensionObject is asked to create it.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// The list is created once and never replaced. protobuf-net adds decoded items to it, so a
        /// second parse into the same instance adds to the entries already there.
        /// </summary>
        private readonly global::System.Collections.Generic.List<pbTask> _update_list = new global::System.Collections.Generic.List<pbTask>();

    [global::ProtoBuf.ProtoMember(1, Name=@"update_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbTask> update_list
    {
      get { return _update_list; }
    }

        private readonly global::System.Collections.Generic.List<int> _del_list = new global::System.Collections.Generic.List<int>();

    /// <summary>
    /// The list is not marked packed, so each int is written as its own tagged varint. With
    /// TwosComplement, a negative entry costs ten bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"del_list", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> del_list
    {
      get { return _del_list; }
    }

        /// <summary>
        /// Passing createIfMissing as false returns null when nothing is stored yet, and passing
        /// true allocates the store on first use.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

  [global::ProtoBuf.ProtoContract(Name = @"pbTask")]
  [global::System.Serializable]
  public class pbTask : global::ProtoBuf.IExtensible
  {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// A null _id means id is absent. Because ShouldSerializeid checks for null, a zero id is
        /// still written and stays distinct from an unset one.
        /// </summary>
        private int? _id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
      // With _id set to 5, assigning false meets false == false and clears the field to null.
      // Assigning true while _id is null reassigns the current null, so it has no effect. Presence
      // is therefore marked by setting id itself.
      set { if (value == (_id == null)) _id = value ? this.id : (int?)null; }
    }
    /// <summary>
    /// protobuf-net finds ShouldSerializeX and ResetX by name through reflection, even though they
    /// are private. Renaming a property without renaming these methods breaks the optional
    /// handling.
    /// </summary>
    private bool ShouldSerializeid() => idSpecified;
    private void Resetid() => idSpecified = false;

    /// <summary>
    /// The same nullable presence pattern as id, applied to the wire tag 2 field.
    /// </summary>
    private int? _value;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? value
    {
      get { return _value; }
      set { _value = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool valueSpecified
    {
      get { return _value != null; }
      // this.value is needed here because a bare value inside this setter means the bool
      // parameter, not the int? property.
      set { if (value == (_value == null)) _value = value ? this.value : (int?)null; }
    }
    private bool ShouldSerializevalue() => valueSpecified;
    private void Resetvalue() => valueSpecified = false;

    /// <summary>
    /// A null _state leaves tag 3 off the wire, and a set state is written even when it is zero.
    /// </summary>
    private int? _state;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? state
    {
      get { return _state; }
      set { _state = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool stateSpecified
    {
      get { return _state != null; }
      set { if (value == (_state == null)) _state = value ? state : (int?)null; }
    }
    private bool ShouldSerializestate() => stateSpecified;
    private void Resetstate() => stateSpecified = false;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

  [global::ProtoBuf.ProtoContract(Name = @"pbTaskReward")]
  [global::System.Serializable]
  public class pbTaskReward : global::ProtoBuf.IExtensible
  {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// When task_id is null, only the rewards list, if it has entries, goes on the wire.
        /// </summary>
        private int? _task_id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"task_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? task_id
    {
      get { return _task_id; }
      set { _task_id = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool task_idSpecified
    {
      get { return _task_id != null; }
      set { if (value == (_task_id == null)) _task_id = value ? task_id : (int?)null; }
    }
    private bool ShouldSerializetask_id() => task_idSpecified;
    private void Resettask_id() => task_idSpecified = false;

        /// <summary>
        /// This is a getter-only list like _update_list, so callers fill or clear it in place.
        /// </summary>
        private readonly global::System.Collections.Generic.List<pbKv> _rewards = new global::System.Collections.Generic.List<pbKv>();

    [global::ProtoBuf.ProtoMember(2, Name=@"rewards", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbKv> rewards
    {
      get { return _rewards; }
    }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

  /// <summary>
  /// Four optional ints use tags 1 to 4, and each one is written only when it is non-null.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name = @"pbFightShopGoods")]
  [global::System.Serializable]
  public class pbFightShopGoods : global::ProtoBuf.IExtensible
  {
        private global::ProtoBuf.IExtension extensionObject;
        private int? _id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
      set { if (value == (_id == null)) _id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() => idSpecified;
    private void Resetid() => idSpecified = false;

    /// <summary>
    /// The left_num setter and its Specified flag follow the id pattern, so assigning false clears
    /// it.
    /// </summary>
    private int? _left_num;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"left_num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? left_num
    {
      get { return _left_num; }
      set { _left_num = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool left_numSpecified
    {
      get { return _left_num != null; }
      set { if (value == (_left_num == null)) _left_num = value ? left_num : (int?)null; }
    }
    private bool ShouldSerializeleft_num() => left_numSpecified;
    private void Resetleft_num() => left_numSpecified = false;

    /// <summary>
    /// single_left_num is kept separate from left_num and uses tag 3.
    /// </summary>
    private int? _single_left_num;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"single_left_num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? single_left_num
    {
      get { return _single_left_num; }
      set { _single_left_num = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool single_left_numSpecified
    {
      get { return _single_left_num != null; }
      set { if (value == (_single_left_num == null)) _single_left_num = value ? single_left_num : (int?)null; }
    }
    private bool ShouldSerializesingle_left_num() => single_left_numSpecified;
    private void Resetsingle_left_num() => single_left_numSpecified = false;

    /// <summary>
    /// discount is stored as a raw int under tag 4, and the code applies no scaling or range check
    /// to it.
    /// </summary>
    private int? _discount;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"discount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? discount
    {
      get { return _discount; }
      set { _discount = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool discountSpecified
    {
      get { return _discount != null; }
      set { if (value == (_discount == null)) _discount = value ? discount : (int?)null; }
    }
    private bool ShouldSerializediscount() => discountSpecified;
    private void Resetdiscount() => discountSpecified = false;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

  [global::ProtoBuf.ProtoContract(Name = @"pbFightShopInfo")]
  [global::System.Serializable]
  public class pbFightShopInfo : global::ProtoBuf.IExtensible
  {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// The goods are written in list order, and an empty list writes nothing for tag 1.
        /// </summary>
        private readonly global::System.Collections.Generic.List<pbFightShopGoods> _goods_list = new global::System.Collections.Generic.List<pbFightShopGoods>();

    [global::ProtoBuf.ProtoMember(1, Name=@"goods_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<pbFightShopGoods> goods_list
    {
      get { return _goods_list; }
    }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

  /// <summary>
  /// When id is null, the message encodes with no fields at all.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name = @"pbFightShopBuy")]
  [global::System.Serializable]
  public class pbFightShopBuy : global::ProtoBuf.IExtensible
  {
        private global::ProtoBuf.IExtension extensionObject;
        private int? _id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
      set { if (value == (_id == null)) _id = value ? this.id : (int?)null; }
    }
    private bool ShouldSerializeid() => idSpecified;
    private void Resetid() => idSpecified = false;

        /// <summary>
        /// This repeats the same extension handling as the other contracts, so unknown fields
        /// survive a round trip.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}

#pragma warning restore CS1591, CS0612, CS3021
