/*
 * Defines a protobuf-net message that holds a fight id, a hot type, a list of pbFightBoardUser
 * entries, a hot user id and a value. Each scalar is nullable, and null means the field is absent.
 * For each scalar, a Specified property and the ShouldSerialize and Reset methods all follow that
 * null state, so serializers write only fields that are set. Fields the contract does not declare
 * are kept in an extension object.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbFightBoard")]
    public class pbFightBoard : global::ProtoBuf.IExtensible
    {
        public pbFightBoard() {}

        /// <summary>
        /// FixedSize makes protobuf-net write this as a fixed 8-byte field instead of a varint, so
        /// even an id of 5 costs 8 bytes.
        /// </summary>
        private global::System.UInt64? _fight_id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"fight_id", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public global::System.UInt64? fight_id
        {
            get { return _fight_id; }
            set { _fight_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool fight_idSpecified
        {
            get { return _fight_id != null; }
            // Setting false on a set field clears it to null. Setting true on a null field assigns
            // the field to itself, so it stays null. The other two cases change nothing.
            set { if (value == (_fight_id == null)) _fight_id = value ? this.fight_id : (global::System.UInt64?)null; }
        }
        /// <summary>
        /// protobuf-net finds this method by its naming convention and skips field 1 while it is
        /// null. Resetfight_id clears the field through the same Specified setter.
        /// </summary>
        private bool ShouldSerializefight_id() { return fight_idSpecified; }
        private void Resetfight_id() { fight_idSpecified = false; }

        private int? _hot_type;
        /// <summary>
        /// TwosComplement writes a plain varint, so a negative value such as -1 takes 10 bytes on
        /// the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"hot_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? hot_type
        {
            get { return _hot_type; }
            set { _hot_type = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool hot_typeSpecified
        {
            get { return _hot_type != null; }
            set { if (value == (_hot_type == null)) _hot_type = value ? this.hot_type : (int?)null; }
        }
        private bool ShouldSerializehot_type() { return hot_typeSpecified; }
        private void Resethot_type() { hot_typeSpecified = false; }

        /// <summary>
        /// The list is readonly and has no setter, so it is never null and deserialization adds
        /// entries to this same instance. An empty list writes no bytes.
        /// </summary>
        private readonly global::System.Collections.Generic.List<pbFightBoardUser> _user_list = new global::System.Collections.Generic.List<pbFightBoardUser>();
        [global::ProtoBuf.ProtoMember(3, Name=@"user_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<pbFightBoardUser> user_list
        {
            get { return _user_list; }
        }

        private int? _hot_user_id;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"hot_user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? hot_user_id
        {
            get { return _hot_user_id; }
            set { _hot_user_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool hot_user_idSpecified
        {
            get { return _hot_user_id != null; }
            set { if (value == (_hot_user_id == null)) _hot_user_id = value ? this.hot_user_id : (int?)null; }
        }
        private bool ShouldSerializehot_user_id() { return hot_user_idSpecified; }
        private void Resethot_user_id() { hot_user_idSpecified = false; }

        private int? _value;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
            // Here value is the setter's bool parameter, and this.value reads the int? property.
            // In the property's own setter, value is the new int? instead.
            set { if (value == (_value == null)) _value = value ? this.value : (int?)null; }
        }
        private bool ShouldSerializevalue() { return valueSpecified; }
        private void Resetvalue() { valueSpecified = false; }

        /// <summary>
        /// Holds undeclared fields so they survive a read followed by a write. GetExtensionObject
        /// creates it only when createIfMissing is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
