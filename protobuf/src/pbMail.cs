/*
 * Defines a mail message and a batch of mail changes as protobuf-net contracts. pbMail keeps its
 * scalar members in nullable fields that are written only when non-null, each with the same
 * Specified, ShouldSerialize and Reset trio. It holds its attached items in a repeated list of
 * pbRewardItem messages. pbMailChange groups whole pbMail messages into an update list and a
 * delete list, and neither class enforces any link between the two lists or between a mail's
 * fields.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;

namespace protobuf
{
    
    [global::ProtoBuf.ProtoContract(Name=@"pbMail")]
    [global::System.Serializable]
    public partial class pbMail : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// All scalar fields start null and item_list starts empty, so an untouched instance
        /// serializes to zero bytes.
        /// </summary>
        public pbMail() {}
        
        private int? _id;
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
            set
            {
                if (value == (_id == null))
                    _id = value ? this.id : (int?)null;
            }
        }
      
        private bool ShouldSerializeid() { return idSpecified; }
        private void Resetid() { idSpecified = false; }
        
        /// <summary>
        /// A 32-bit signed int? encoded as a varint under key 0x10 (field 2); a negative value is
        /// sign-extended to ten bytes.
        /// </summary>
        private int? _send_timestamp;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"send_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? send_timestamp
        {
            get { return _send_timestamp; }
            set { _send_timestamp = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool send_timestampSpecified
        {
            get { return _send_timestamp != null; }
            set
            {
                if (value == (_send_timestamp == null))
                    _send_timestamp = value ? this.send_timestamp : (int?)null;
            }
        }
        
        private bool ShouldSerializesend_timestamp() { return send_timestampSpecified; }
        private void Resetsend_timestamp() { send_timestampSpecified = false; }
        
        /// <summary>
        /// title and content are length-delimited strings under keys 0x1A and 0x22; null omits
        /// them, while a zero-length string is still written with a zero length.
        /// </summary>
        private string _title;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"title", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool titleSpecified
        {
            get { return _title != null; }
            set
            {
                if (value == (_title == null))
                    _title = value ? this.title : (string)null;
            }
        }
      
        private bool ShouldSerializetitle() { return titleSpecified; }
        private void Resettitle() { titleSpecified = false; }
        
        private string _content;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"content", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string content
        {
            get { return _content; }
            set { _content = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool contentSpecified
        {
            get { return _content != null; }
            set
            {
                if (value == (_content == null))
                    _content = value ? this.content : (string)null;
            }
        }
      
        private bool ShouldSerializecontent() { return contentSpecified; }
        private void Resetcontent() { contentSpecified = false; }
        
        /// <summary>
        /// Repeated field 5: each item is encoded as its own length-delimited submessage under key
        /// 0x2A, and the getter-only list is filled in place during deserialization, so reading
        /// into a reused instance appends to the items it already has.
        /// </summary>
        private readonly global::System.Collections.Generic.List<protobuf.pbRewardItem> _item_list = new global::System.Collections.Generic.List<protobuf.pbRewardItem>();
        [global::ProtoBuf.ProtoMember(5, Name=@"item_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<protobuf.pbRewardItem> item_list
        {
            get { return _item_list; }
        }

        /// <summary>
        /// read_status and recv_status are separate optional ints at fields 6 and 7 (keys 0x30 and
        /// 0x38); nothing here derives one from the other.
        /// </summary>
        private int? _read_status;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"read_status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? read_status
        {
            get { return _read_status; }
            set { _read_status = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool read_statusSpecified
        {
            get { return _read_status != null; }
            set
            {
                if (value == (_read_status == null))
                    _read_status = value ? this.read_status : (int?)null;
            }
        }

        private bool ShouldSerializeread_status() { return read_statusSpecified; }
        private void Resetread_status() { read_statusSpecified = false; }
        
        private int? _recv_status;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"recv_status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? recv_status
        {
            get { return _recv_status; }
            set { _recv_status = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool recv_statusSpecified
        {
            get { return _recv_status != null; }
            set
            {
                if (value == (_recv_status == null))
                    _recv_status = value ? this.recv_status : (int?)null;
            }
        }
        
        private bool ShouldSerializerecv_status() { return recv_statusSpecified; }
        private void Resetrecv_status() { recv_statusSpecified = false; }

        /// <summary>
        /// Unrecognized fields from the wire are kept here and written back out;
        /// Extensible.GetExtensionObject creates the store only on demand.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"pbMailChange")]
    [global::System.Serializable]
    public partial class pbMailChange : global::ProtoBuf.IExtensible
    {
        public pbMailChange() {}
        
        /// <summary>
        /// update_list and delete_list both carry full pbMail messages at fields 1 and 2 (keys 0x0A
        /// and 0x12); a mail that appears in both lists is neither rejected nor merged here.
        /// </summary>
        private readonly global::System.Collections.Generic.List<protobuf.pbMail> _update_list = new global::System.Collections.Generic.List<protobuf.pbMail>();
        [global::ProtoBuf.ProtoMember(1, Name=@"update_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<protobuf.pbMail> update_list
        {
            get { return _update_list; }
        }
        
        private readonly global::System.Collections.Generic.List<protobuf.pbMail> _delete_list = new global::System.Collections.Generic.List<protobuf.pbMail>();
        [global::ProtoBuf.ProtoMember(2, Name=@"delete_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<protobuf.pbMail> delete_list
        {
            get { return _delete_list; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        
    }
  
}
