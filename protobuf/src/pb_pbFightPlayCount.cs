/*
 * Defines two protobuf-net messages: a wrapper whose field 1 repeats pbFightPlayCount entries, and
 * the entry itself with three optional integers. Each optional integer is stored as a nullable.
 * protobuf-net consults the ShouldSerialize methods to skip fields that are still null, so a
 * partly filled entry encodes only what was set. Both types keep unrecognized fields in a lazily
 * created extension object, so those fields survive a read followed by a write.
 */
namespace protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbFightPlayCountList")]
    public class pbFightPlayCountList : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The list is never null and never reassigned, and callers fill it with Add. An empty list
        /// writes no bytes for field 1.
        /// </summary>
        private readonly global::System.Collections.Generic.List<pbFightPlayCount> _list = new global::System.Collections.Generic.List<pbFightPlayCount>();
        [global::ProtoBuf.ProtoMember(1, Name=@"list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<pbFightPlayCount> list
        {
            get { return _list; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Passes the field by reference so the library can create the store on first request when
        /// createIfMissing is true and reuse it afterwards.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbFightPlayCount")]
    public class pbFightPlayCount : global::ProtoBuf.IExtensible
    {
        private int? _id;
        private int? _sub_id;
        private int? _num;

        /// <summary>
        /// TwosComplement writes the value as a plain varint under tag byte 0x08, so an id of 5
        /// becomes 08 05, while a negative id takes ten bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
            // Example: with id 5, setting idSpecified to false makes the test true and clears id
            // to null. Setting it to true changes nothing.
            set { if (value == (_id == null)) _id = value ? this.id : (int?)null; }
        }
        private bool ShouldSerializeid() { return idSpecified; }
        private void Resetid() { idSpecified = false; }

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"sub_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? sub_id
        {
            get { return _sub_id; }
            set { _sub_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool sub_idSpecified
        {
            get { return _sub_id != null; }
            set { if (value == (_sub_id == null)) _sub_id = value ? this.sub_id : (int?)null; }
        }
        private bool ShouldSerializesub_id() { return sub_idSpecified; }
        private void Resetsub_id() { sub_idSpecified = false; }

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
            set { if (value == (_num == null)) _num = value ? this.num : (int?)null; }
        }
        private bool ShouldSerializenum() { return numSpecified; }
        private void Resetnum() { numSpecified = false; }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
