/*
 * Defines protobuf-net message contracts for a fight command, its effects, fight results, observer
 * chat, observer fight identification and a board list. Data nests as follows: a pbFightCmd may
 * carry a pbFightEffectList of pbFightEffect entries, and a pbFightResultList holds pbFightResult
 * entries that each carry a pbKv list. Every optional field keeps a nullable or reference backing
 * field where null means absent, and its Specified property, ShouldSerialize method and Reset
 * method all derive from that null check, so no separate flag is kept. Repeated fields are
 * readonly lists created with the instance and exposed without setters, so the serializer fills
 * them in place. Each class keeps an extension object for fields it does not declare.
 */
namespace protobuf
{
    /// <summary>
    /// The contract name pbFightCmd is the message name protobuf-net uses for this type, which
    /// holds optional int ids, an optional bool, two repeated int lists and an optional nested
    /// effect list.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbFightCmd")]
    public class pbFightCmd : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Null means the act field is absent. A value of 0 still counts as present and is written,
        /// because presence depends on null and not on the default value.
        /// </summary>
        private int? _act;
        /// <summary>
        /// TwosComplement writes the int as a standard varint: 5 takes one byte, while -1 is
        /// sign-extended to 64 bits and takes ten bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"act", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? act
        {
            get { return _act; }
            set { _act = value; }
        }
        /// <summary>
        /// This flag is derived only from _act. XmlIgnore keeps it from being written as an XML
        /// element of its own, and Browsable(false) hides it from property grids.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool actSpecified
        {
            get { return _act != null; }
            // The assignment runs only when the requested state differs from the current one.
            // Assigning false while a value is held sets _act to null, and assigning false when it
            // is already null does nothing.
            set { if (value == (_act == null)) _act = value ? this.act : (int?)null; }
        }
        /// <summary>
        /// protobuf-net finds ShouldSerializeact and Resetact by name: the first skips field 1 when
        /// act is null, and the second clears it through actSpecified. Renaming either method
        /// breaks that convention.
        /// </summary>
        private bool ShouldSerializeact() { return actSpecified; }
        private void Resetact() { actSpecified = false; }

        /// <summary>
        /// The same presence rule as act applies: null means field 2 is absent, so assigning null
        /// is how a caller drops the field from the message.
        /// </summary>
        private int? _user_id;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? user_id
        {
            get { return _user_id; }
            set { _user_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool user_idSpecified
        {
            get { return _user_id != null; }
            set { if (value == (_user_id == null)) _user_id = value ? this.user_id : (int?)null; }
        }
        private bool ShouldSerializeuser_id() { return user_idSpecified; }
        private void Resetuser_id() { user_idSpecified = false; }

        /// <summary>
        /// There is no setter: the serializer adds decoded elements to the list returned here, so
        /// decoding into an existing instance appends to any elements already present. Declaration
        /// order does not matter, because tag 7 identifies the field on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, Name = @"point", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<int> point
        {
            get { return _point; }
        }

        private int? _square_id;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"square_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? square_id
        {
            get { return _square_id; }
            set { _square_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool square_idSpecified
        {
            get { return _square_id != null; }
            set { if (value == (_square_id == null)) _square_id = value ? this.square_id : (int?)null; }
        }
        private bool ShouldSerializesquare_id() { return square_idSpecified; }
        private void Resetsquare_id() { square_idSpecified = false; }

        /// <summary>
        /// bool? gives three states: null omits field 5, while true and false are both written, so
        /// false can be told apart from absent.
        /// </summary>
        private bool? _clock_wise;
        /// <summary>
        /// DataFormat.Default for a bool writes a one-byte varint, either 0 or 1, after the key
        /// byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"clock_wise", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool? clock_wise
        {
            get { return _clock_wise; }
            set { _clock_wise = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool clock_wiseSpecified
        {
            get { return _clock_wise != null; }
            set { if (value == (_clock_wise == null)) _clock_wise = value ? this.clock_wise : (bool?)null; }
        }
        private bool ShouldSerializeclock_wise() { return clock_wiseSpecified; }
        private void Resetclock_wise() { clock_wiseSpecified = false; }

        /// <summary>
        /// Field 6 follows the same null-means-absent rule, with cube_idSpecified and the
        /// ShouldSerialize/Reset pair all reading _cube_id.
        /// </summary>
        private int? _cube_id;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"cube_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? cube_id
        {
            get { return _cube_id; }
            set { _cube_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool cube_idSpecified
        {
            get { return _cube_id != null; }
            set { if (value == (_cube_id == null)) _cube_id = value ? this.cube_id : (int?)null; }
        }
        private bool ShouldSerializecube_id() { return cube_idSpecified; }
        private void Resetcube_id() { cube_idSpecified = false; }

        /// <summary>
        /// This uses the same in-place list pattern as point, under tag 8. Without IsPacked, each
        /// element is written with its own key, so three entries cost three key bytes of value 64
        /// plus their varints.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, Name = @"client_params", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<int> client_params
        {
            get { return _client_params; }
        }

        /// <summary>
        /// Null means no effect list is sent. A non-null object is written as a length-prefixed
        /// nested message even when its list is empty.
        /// </summary>
        private pbFightEffectList _effect_list;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"effect_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public pbFightEffectList effect_list
        {
            get { return _effect_list; }
            set { _effect_list = value; }
        }

        /// <summary>
        /// Holds fields that arrived with tags this class does not declare, so they survive a
        /// decode and re-encode. It stays null until GetExtensionObject is asked to create it.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Both lists are readonly and created with the instance, so point and client_params are
        /// never null, and callers fill them with Add or Clear rather than assignment.
        /// </summary>
        private readonly System.Collections.Generic.List<int> _point = new System.Collections.Generic.List<int>();
        private readonly System.Collections.Generic.List<int> _client_params = new System.Collections.Generic.List<int>();

        /// <summary>
        /// This is an explicit IExtensible implementation. Extensible.GetExtensionObject returns
        /// the stored object, and when createIfMissing is true and none exists yet, it creates one
        /// and stores it back through the ref.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// A wrapper message whose only field is a repeated list of pbFightEffect.
    /// pbFightCmd.effect_list nests this type.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbFightEffectList")]
    public class pbFightEffectList : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Each pbFightEffect is written as its own length-prefixed entry under tag 1. An empty
        /// list writes nothing, so a wrapper with no entries and no extension data encodes to zero
        /// bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<pbFightEffect> list
        {
            get { return _list; }
        }

        /// <summary>
        /// Extension holder, created only on demand, like the one in pbFightCmd.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        private readonly System.Collections.Generic.List<pbFightEffect> _list = new System.Collections.Generic.List<pbFightEffect>();

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// One entry of pbFightEffectList, with three optional ints and a repeated int args list.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbFightEffect")]
    public class pbFightEffect : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// user_id is tag 1 here but tag 2 in pbFightCmd. Tag numbers are scoped per message, so
        /// the same name can carry different numbers.
        /// </summary>
        private int? _user_id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? user_id
        {
            get { return _user_id; }
            set { _user_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool user_idSpecified
        {
            get { return _user_id != null; }
            set { if (value == (_user_id == null)) _user_id = value ? this.user_id : (int?)null; }
        }
        private bool ShouldSerializeuser_id() { return user_idSpecified; }
        private void Resetuser_id() { user_idSpecified = false; }

        /// <summary>
        /// target_id is field 2 and is written only when non-null.
        /// </summary>
        private int? _target_id;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"target_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? target_id
        {
            get { return _target_id; }
            set { _target_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool target_idSpecified
        {
            get { return _target_id != null; }
            set { if (value == (_target_id == null)) _target_id = value ? this.target_id : (int?)null; }
        }
        private bool ShouldSerializetarget_id() { return target_idSpecified; }
        private void Resettarget_id() { target_idSpecified = false; }

        /// <summary>
        /// The wire name and the C# property are both type. Field 3 is omitted when null, like the
        /// other optional ints.
        /// </summary>
        private int? _type;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? type
        {
            get { return _type; }
            set { _type = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool typeSpecified
        {
            get { return _type != null; }
            set { if (value == (_type == null)) _type = value ? this.type : (int?)null; }
        }
        private bool ShouldSerializetype() { return typeSpecified; }
        private void Resettype() { typeSpecified = false; }

        /// <summary>
        /// Element order is kept: entries decode in the order they were written, so a reader can
        /// rely on position within args.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"args", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<int> args
        {
            get { return _args; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Never null: created with the instance and only ever read through the getter-only args
        /// property.
        /// </summary>
        private readonly System.Collections.Generic.List<int> _args = new System.Collections.Generic.List<int>();

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// A wrapper holding one pbFightResult per entry under tag 1. Its encoding follows the same
    /// rules as pbFightEffectList.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbFightResultList")]
    public class pbFightResultList : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<pbFightResult> list
        {
            get { return _list; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Created with the instance; entries decoded from the wire are appended here.
        /// </summary>
        private readonly System.Collections.Generic.List<pbFightResult> _list = new System.Collections.Generic.List<pbFightResult>();

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// A result record with an optional user id, a nested pbKv list, an int list, several optional
    /// ints and an optional nickname string.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbFightResult")]
    public class pbFightResult : global::ProtoBuf.IExtensible
    {
        private int? _user_id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? user_id
        {
            get { return _user_id; }
            set { _user_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool user_idSpecified
        {
            get { return _user_id != null; }
            set { if (value == (_user_id == null)) _user_id = value ? this.user_id : (int?)null; }
        }
        private bool ShouldSerializeuser_id() { return user_idSpecified; }
        private void Resetuser_id() { user_idSpecified = false; }

        /// <summary>
        /// Repeated nested pbKv messages under tag 2, each written with a length prefix. The
        /// backing list is declared near the end of the class.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"goods_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<pbKv> goods_list
        {
            get { return _goods_list; }
        }

        /// <summary>
        /// Repeated ints under tag 3, written with one key per element. A caller that never adds to
        /// this list sends no field 3 at all.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"target_list", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public System.Collections.Generic.List<int> target_list
        {
            get { return _target_list; }
        }

        /// <summary>
        /// rank is field 4 and is present only when non-null, so 0 is still sent.
        /// </summary>
        private int? _rank;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? rank
        {
            get { return _rank; }
            set { _rank = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool rankSpecified
        {
            get { return _rank != null; }
            set { if (value == (_rank == null)) _rank = value ? this.rank : (int?)null; }
        }
        private bool ShouldSerializerank() { return rankSpecified; }
        private void Resetrank() { rankSpecified = false; }

        /// <summary>
        /// Presence is a null check, so an empty string counts as set and is written as field 5
        /// with length 0. Only null omits the field.
        /// </summary>
        private string _nickname;
        /// <summary>
        /// Default format for a string writes a length prefix followed by UTF-8 bytes: "ab" becomes
        /// a key byte, a length byte of 2 and two data bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"nickname", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string nickname
        {
            get { return _nickname; }
            set { _nickname = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool nicknameSpecified
        {
            get { return _nickname != null; }
            set { if (value == (_nickname == null)) _nickname = value ? this.nickname : (string)null; }
        }
        private bool ShouldSerializenickname() { return nicknameSpecified; }
        private void Resetnickname() { nicknameSpecified = false; }

        /// <summary>
        /// result_type, level, fight_level and acc_ret below all follow this pattern: an int varint
        /// written only when the backing field is non-null.
        /// </summary>
        private int? _result_type;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"result_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? result_type
        {
            get { return _result_type; }
            set { _result_type = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool result_typeSpecified
        {
            get { return _result_type != null; }
            set { if (value == (_result_type == null)) _result_type = value ? this.result_type : (int?)null; }
        }
        private bool ShouldSerializeresult_type() { return result_typeSpecified; }
        private void Resetresult_type() { result_typeSpecified = false; }

        private int? _level;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? level
        {
            get { return _level; }
            set { _level = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool levelSpecified
        {
            get { return _level != null; }
            set { if (value == (_level == null)) _level = value ? this.level : (int?)null; }
        }
        private bool ShouldSerializelevel() { return levelSpecified; }
        private void Resetlevel() { levelSpecified = false; }

        private int? _fight_level;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"fight_level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? fight_level
        {
            get { return _fight_level; }
            set { _fight_level = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool fight_levelSpecified
        {
            get { return _fight_level != null; }
            set { if (value == (_fight_level == null)) _fight_level = value ? this.fight_level : (int?)null; }
        }
        private bool ShouldSerializefight_level() { return fight_levelSpecified; }
        private void Resetfight_level() { fight_levelSpecified = false; }

        private int? _acc_ret;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"acc_ret", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? acc_ret
        {
            get { return _acc_ret; }
            set { _acc_ret = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool acc_retSpecified
        {
            get { return _acc_ret != null; }
            set { if (value == (_acc_ret == null)) _acc_ret = value ? this.acc_ret : (int?)null; }
        }
        private bool ShouldSerializeacc_ret() { return acc_retSpecified; }
        private void Resetacc_ret() { acc_retSpecified = false; }

        private int? _first_win;
        /// <summary>
        /// Field 10 is an int, not a bool, so any value, including 0 and negatives, round-trips.
        /// Only null means absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"first_win", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? first_win
        {
            get { return _first_win; }
            set { _first_win = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool first_winSpecified
        {
            get { return _first_win != null; }
            set { if (value == (_first_win == null)) _first_win = value ? this.first_win : (int?)null; }
        }
        private bool ShouldSerializefirst_win() { return first_winSpecified; }
        private void Resetfirst_win() { first_winSpecified = false; }

        /// <summary>
        /// Tag 11 still fits the one-byte key range of 1 to 15: the key is 11 shifted left three
        /// bits, which is 88.
        /// </summary>
        private int? _first_fail;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"first_fail", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? first_fail
        {
            get { return _first_fail; }
            set { _first_fail = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool first_failSpecified
        {
            get { return _first_fail != null; }
            set { if (value == (_first_fail == null)) _first_fail = value ? this.first_fail : (int?)null; }
        }
        private bool ShouldSerializefirst_fail() { return first_failSpecified; }
        private void Resetfirst_fail() { first_failSpecified = false; }

        /// <summary>
        /// The goods and target lists are created here with the instance, so their getters never
        /// return null.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        private readonly System.Collections.Generic.List<pbKv> _goods_list = new System.Collections.Generic.List<pbKv>();
        private readonly System.Collections.Generic.List<int> _target_list = new System.Collections.Generic.List<int>();

        /// <summary>
        /// Unknown fields decoded into a pbFightResult land in extensionObject through this method.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Three optional fields, an int user_id and two strings, each omitted only when null.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbObChat")]
    public class pbObChat : global::ProtoBuf.IExtensible
    {
        private int? _user_id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? user_id
        {
            get { return _user_id; }
            set { _user_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool user_idSpecified
        {
            get { return _user_id != null; }
            set { if (value == (_user_id == null)) _user_id = value ? this.user_id : (int?)null; }
        }
        private bool ShouldSerializeuser_id() { return user_idSpecified; }
        private void Resetuser_id() { user_idSpecified = false; }

        private string _nickname;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"nickname", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string nickname
        {
            get { return _nickname; }
            set { _nickname = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool nicknameSpecified
        {
            get { return _nickname != null; }
            set { if (value == (_nickname == null)) _nickname = value ? this.nickname : (string)null; }
        }
        private bool ShouldSerializenickname() { return nicknameSpecified; }
        private void Resetnickname() { nicknameSpecified = false; }

        /// <summary>
        /// An empty msg is still written. Set it to null to leave it out of the message.
        /// </summary>
        private string _msg;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"msg", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool msgSpecified
        {
            get { return _msg != null; }
            // The cast to string makes both branches of the conditional the same type, which the
            // conditional operator requires.
            set { if (value == (_msg == null)) _msg = value ? this.msg : (string)null; }
        }
        private bool ShouldSerializemsg() { return msgSpecified; }
        private void Resetmsg() { msgSpecified = false; }

        private global::ProtoBuf.IExtension extensionObject;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// A two-field message: a 64-bit unsigned id and an int, both optional.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbObFight")]
    public class pbObFight : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// ulong? with FixedSize is written as eight little-endian bytes whatever the value, so 1
        /// and ulong.MaxValue both take eight bytes, whereas a varint would need up to ten for
        /// large values.
        /// </summary>
        private ulong? _fight_id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"fight_id", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public ulong? fight_id
        {
            get { return _fight_id; }
            set { _fight_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool fight_idSpecified
        {
            get { return _fight_id != null; }
            // The cast to ulong? gives both branches of the conditional the same nullable type,
            // which lets null be assigned.
            set { if (value == (_fight_id == null)) _fight_id = value ? this.fight_id : (ulong?)null; }
        }
        private bool ShouldSerializefight_id() { return fight_idSpecified; }
        private void Resetfight_id() { fight_idSpecified = false; }

        /// <summary>
        /// ob_from is tag 2, written as an int varint and present only when non-null.
        /// </summary>
        private int? _ob_from;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"ob_from", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? ob_from
        {
            get { return _ob_from; }
            set { _ob_from = value; }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute]
        [global::System.ComponentModel.Browsable(false)]
        public bool ob_fromSpecified
        {
            get { return _ob_from != null; }
            set { if (value == (_ob_from == null)) _ob_from = value ? this.ob_from : (int?)null; }
        }
        private bool ShouldSerializeob_from() { return ob_fromSpecified; }
        private void Resetob_from() { ob_fromSpecified = false; }

        private global::ProtoBuf.IExtension extensionObject;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// A wrapper with a repeated pbFightBoard list under tag 1, where each entry is a nested
    /// length-prefixed message.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"pbFightBoardList")]
    public class pbFightBoardList : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<pbFightBoard> list
        {
            get { return _list; }
        }

        /// <summary>
        /// The same lazily created extension holder and never-null list as the other wrapper
        /// classes.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        private readonly System.Collections.Generic.List<pbFightBoard> _list = new System.Collections.Generic.List<pbFightBoard>();
        /// <summary>
        /// Unknown fields in a board list message are stored in extensionObject through this
        /// method, which creates the holder only when createIfMissing is true.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
