/*
 * Defines the protobuf-net messages for a fight setting: pbFightSetting holds scalar selections
 * and lists, nesting pbFightGoods entries and pbHero entries that each carry their own optional
 * integers. Each scalar is a nullable int paired with Specified, ShouldSerialize and Reset
 * members, so unset values are omitted on write and come back null on read. Repeated fields are
 * get-only lists created with each object. Unknown fields are kept in a per-object extension
 * store.
 */
namespace protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbFightSetting")]
    public class pbFightSetting : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// These backing fields stay null until assigned or read from the wire. Null means absent,
        /// which is distinct from zero.
        /// </summary>
        private int? _hero;
        private int? _tower;
        private int? _dice;
        private int? _goods_cell;

        /// <summary>
        /// Field numbers, not names, identify values on the wire, so renumbering one breaks reading
        /// data written under the old number.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"hero", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? hero
        {
            get { return _hero; }
            set { _hero = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool heroSpecified
        {
            get { return _hero != null; }
            // Setting heroSpecified to false nulls hero. Setting it to true while hero is null
            // leaves it null, so presence comes only from assigning hero itself.
            set { if (value == (_hero == null)) _hero = value ? this.hero : (int?)null; }
        }
        /// <summary>
        /// protobuf-net finds this private method by its name pattern and skips field 1 on write
        /// whenever it returns false.
        /// </summary>
        private bool ShouldSerializehero() { return heroSpecified; }
        /// <summary>
        /// Clears hero to null by way of heroSpecified, following the ResetXxx naming pattern that
        /// component-model tooling looks for.
        /// </summary>
        private void Resethero() { heroSpecified = false; }

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"tower", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? tower
        {
            get { return _tower; }
            set { _tower = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool towerSpecified
        {
            get { return _tower != null; }
            set { if (value == (_tower == null)) _tower = value ? this.tower : (int?)null; }
        }
        private bool ShouldSerializetower() { return towerSpecified; }
        private void Resettower() { towerSpecified = false; }

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"dice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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

        /// <summary>
        /// Field 4 is length-delimited: each pbFightGoods is written as its own tagged,
        /// length-prefixed submessage, and reading appends to this list in wire order.
        /// </summary>
        private readonly global::System.Collections.Generic.List<pbFightGoods> _goods_list = new global::System.Collections.Generic.List<pbFightGoods>();
        [global::ProtoBuf.ProtoMember(4, Name=@"goods_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<pbFightGoods> goods_list
        {
            get { return _goods_list; }
        }

        /// <summary>
        /// Uses the same repeated-submessage layout as goods_list, under field 5. The list is never
        /// null, so callers can add heroes without creating it.
        /// </summary>
        private readonly global::System.Collections.Generic.List<pbHero> _hero_list = new global::System.Collections.Generic.List<pbHero>();
        [global::ProtoBuf.ProtoMember(5, Name=@"hero_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<pbHero> hero_list
        {
            get { return _hero_list; }
        }

        /// <summary>
        /// Without IsPacked, each integer is written as a separate tag-and-varint pair under field
        /// 6, so an entry of 3 costs two bytes, 30 03.
        /// </summary>
        private readonly global::System.Collections.Generic.List<int> _tower_list = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(6, Name=@"tower_list", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> tower_list
        {
            get { return _tower_list; }
        }

        /// <summary>
        /// Field 7 uses the same unpacked layout, so its tag byte is 0x38. Duplicate values are
        /// kept as separate entries.
        /// </summary>
        private readonly global::System.Collections.Generic.List<int> _dice_list = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(7, Name=@"dice_list", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> dice_list
        {
            get { return _dice_list; }
        }

        /// <summary>
        /// protobuf-net orders members by field number, so declaring field 8 after the lists does
        /// not change how it is written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"goods_cell", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? goods_cell
        {
            get { return _goods_cell; }
            set { _goods_cell = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool goods_cellSpecified
        {
            get { return _goods_cell != null; }
            set { if (value == (_goods_cell == null)) _goods_cell = value ? this.goods_cell : (int?)null; }
        }
        private bool ShouldSerializegoods_cell() { return goods_cellSpecified; }
        private void Resetgoods_cell() { goods_cellSpecified = false; }

        /// <summary>
        /// Declared beside its property rather than with the other backing fields, but it behaves
        /// the same: it starts null and holds field 9 only once assigned.
        /// </summary>
        private int? _lottery_times;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"lottery_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? lottery_times
        {
            get { return _lottery_times; }
            set { _lottery_times = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool lottery_timesSpecified
        {
            get { return _lottery_times != null; }
            set { if (value == (_lottery_times == null)) _lottery_times = value ? this.lottery_times : (int?)null; }
        }
        private bool ShouldSerializelottery_times() { return lottery_timesSpecified; }
        private void Resetlottery_times() { lottery_timesSpecified = false; }

        /// <summary>
        /// Holds wire data whose field numbers this class does not declare, such as a tag 10, so
        /// reading and then writing an instance keeps that data.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Each entry fills pbFightSetting.goods_list. Both of its integers are optional, so an entry
    /// may carry an id without a count, or the reverse.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbFightGoods")]
    public class pbFightGoods : global::ProtoBuf.IExtensible
    {
        private int? _goods_id;
        private int? _goods_num;

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"goods_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
            // Example: with goods_id 7, assigning goods_idSpecified = false clears it, while the
            // same assignment on a null goods_id leaves it null.
            set { if (value == (_goods_id == null)) _goods_id = value ? this.goods_id : (int?)null; }
        }
        private bool ShouldSerializegoods_id() { return goods_idSpecified; }
        private void Resetgoods_id() { goods_idSpecified = false; }

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"goods_num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? goods_num
        {
            get { return _goods_num; }
            set { _goods_num = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool goods_numSpecified
        {
            get { return _goods_num != null; }
            set { if (value == (_goods_num == null)) _goods_num = value ? this.goods_num : (int?)null; }
        }
        private bool ShouldSerializegoods_num() { return goods_numSpecified; }
        private void Resetgoods_num() { goods_numSpecified = false; }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Each entry fills pbFightSetting.hero_list. It mixes two optional integers with the repeated
    /// skin_list, which has no Specified pair because an empty list already encodes as absent.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbHero")]
    public class pbHero : global::ProtoBuf.IExtensible
    {
        private int? _hero_id;
        private int? _skin;
        /// <summary>
        /// Created once per instance and read-only, so deserializing into an existing pbHero
        /// appends to skin_list rather than replacing it.
        /// </summary>
        private readonly global::System.Collections.Generic.List<int> _skin_list = new global::System.Collections.Generic.List<int>();

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"hero_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? hero_id
        {
            get { return _hero_id; }
            set { _hero_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool hero_idSpecified
        {
            get { return _hero_id != null; }
            set { if (value == (_hero_id == null)) _hero_id = value ? this.hero_id : (int?)null; }
        }
        private bool ShouldSerializehero_id() { return hero_idSpecified; }
        private void Resethero_id() { hero_idSpecified = false; }

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"skin", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? skin
        {
            get { return _skin; }
            set { _skin = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool skinSpecified
        {
            get { return _skin != null; }
            set { if (value == (_skin == null)) _skin = value ? this.skin : (int?)null; }
        }
        private bool ShouldSerializeskin() { return skinSpecified; }
        private void Resetskin() { skinSpecified = false; }

        /// <summary>
        /// Tags are numbered per message, so this field 3 does not clash with field 3 of
        /// pbFightSetting.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name=@"skin_list", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> skin_list
        {
            get { return _skin_list; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Each message instance keeps its own extension store, so unknown data inside a nested
        /// pbHero stays with that hero.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
