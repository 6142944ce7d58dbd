/*
 * Defines a room message and the role changes it carries as protobuf-net contracts. pbRoom holds
 * an optional fixed-width id and two optional nested messages, one of them a pbRoomRoleChange.
 * That class in turn lists updated pbRoomRole entries and a separate list of plain ints under
 * delete_list.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;

namespace protobuf
{
    
    [global::ProtoBuf.ProtoContract(Name=@"pbRoom")]
    [global::System.Serializable]
    public partial class pbRoom : global::ProtoBuf.IExtensible
    {
        public pbRoom() {}
        
        private ulong? _id;
        /// <summary>
        /// FixedSize selects fixed64, so the id always takes eight bytes after key 0x09, computed
        /// as (1 &lt;&lt; 3) | 1.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public ulong? id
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
                    _id = value ? this.id : (ulong?)null;
            }
        }
        private bool ShouldSerializeid() { return idSpecified; }
        private void Resetid() { idSpecified = false; }
        
        /// <summary>
        /// DefaultValue(null) marks null as the default, so a null reference omits field 2, while
        /// any non-null value is written as a length-delimited submessage even when it is empty.
        /// </summary>
        private pbRoomRoleChange _match_role_change;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"match_role_change", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public pbRoomRoleChange match_role_change
        {
            get { return _match_role_change; }
            set { _match_role_change = value; }
        }
        
        /// <summary>
        /// Field 3 (key 0x1A) follows the same null-means-absent rule as match_role_change.
        /// </summary>
        private pbFightRule _rule;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"rule", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public pbFightRule rule
        {
            get { return _rule; }
            set { _rule = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
  
    [global::ProtoBuf.ProtoContract(Name=@"pbRoomRoleChange")]
    [global::System.Serializable]
    public partial class pbRoomRoleChange : global::ProtoBuf.IExtensible
    {
        public pbRoomRoleChange() {}

        private readonly global::System.Collections.Generic.List<protobuf.pbRoomRole> _update_list = new global::System.Collections.Generic.List<protobuf.pbRoomRole>();
        [global::ProtoBuf.ProtoMember(1, Name=@"update_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<protobuf.pbRoomRole> update_list
        {
            get { return _update_list; }
        }
        
        private readonly global::System.Collections.Generic.List<int> _delete_list = new global::System.Collections.Generic.List<int>();
        /// <summary>
        /// Without IsPacked, each int is written as its own varint entry under key 0x10 rather than
        /// as one packed block, so three entries cost three keys.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name=@"delete_list", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> delete_list
        {
            get { return _delete_list; }
        }
        /// <summary>
        /// Stores unknown fields per instance and is created lazily through
        /// Extensible.GetExtensionObject.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
  
}
