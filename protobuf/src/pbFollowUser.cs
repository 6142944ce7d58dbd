/*
 * Defines a followed user and a batch of such users as protobuf-net message contracts that read
 * from and write to the protocol buffer wire format. In pbFollowUser every member is optional and
 * kept in a nullable backing field, where null means absent. Each member has a Specified property
 * that reports and clears that presence, and a ShouldSerialize method that protobuf-net checks
 * before writing the member, so only non-null fields reach the wire. pbFollowUserChange carries a
 * repeated list of pbFollowUser entries plus an optional count. Both classes keep unrecognized
 * fields in an extension object, so those fields survive a read-then-write round trip.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;

namespace protobuf
{
    
    [global::ProtoBuf.ProtoContract(Name=@"pbFollowUser")]
    [global::System.Serializable]
    public partial class pbFollowUser : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Every backing field starts as null and the extension object is not created, so a newly
        /// built instance serializes to zero bytes until a property is assigned.
        /// </summary>
        public pbFollowUser() {}
        
        /// <summary>
        /// Null marks the id as absent; any assigned number, including zero, counts as present and
        /// is written.
        /// </summary>
        private int? _id;
        /// <summary>
        /// TwosComplement writes the value as a plain varint under key 0x08 (field 1, wire type 0):
        /// an id of 300 takes two bytes after the key, while a negative id is sign-extended and
        /// always takes ten.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// The presence flag is derived only from the backing field and holds no state of its own;
        /// XmlIgnore and Browsable keep it out of XML serialization and property grids.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool idSpecified
        {
            get { return _id != null; }
            set
            {
                // The assignment runs only when the requested flag matches the current null state.
                // False on a set field clears it to null, while true on a null field copies the
                // property's own null back, so only false changes anything and a value must be
                // given through the id property itself.
                if (value == (_id == null))
                    _id = value ? this.id : (int?)null;
            }
        }
        /// <summary>
        /// Under protobuf-net's ShouldSerialize naming convention the serializer skips field 1
        /// whenever this returns false, so a null id adds no bytes.
        /// </summary>
        private bool ShouldSerializeid() { return idSpecified; }
        /// <summary>
        /// Follows the Reset naming convention; clearing the flag sets the id back to null.
        /// </summary>
        private void Resetid() { idSpecified = false; }
        
        /// <summary>
        /// A zero-length nickname is still non-null, so it counts as specified and is written as a
        /// key plus a zero length byte, whereas null writes nothing at all.
        /// </summary>
        private string _nickname;
        /// <summary>
        /// Strings use wire type 2, which means key 0x12, a varint byte length, then the UTF-8
        /// bytes, so a nickname of five bytes costs seven bytes in total.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"nickname", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
            set
            {
                if (value == (_nickname == null))
                    _nickname = value ? this.nickname : (string)null;
            }
        }
        
        private bool ShouldSerializenickname() { return nicknameSpecified; }
        private void Resetnickname() { nicknameSpecified = false; }

        /// <summary>
        /// lv and every later int member follow the same pattern as id: nullable storage, varint
        /// encoding under its own field number, and omission when null.
        /// </summary>
        private int? _lv;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"lv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? lv
        {
            get { return _lv; }
            set { _lv = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool lvSpecified
        {
            get { return _lv != null; }
            set
            {
                if (value == (_lv == null))
                    _lv = value ? this.lv : (int?)null;
            }
        }
        
        private bool ShouldSerializelv() { return lvSpecified; }
        private void Resetlv() { lvSpecified = false; }
        
        private int? _player_id;
        /// <summary>
        /// Field number 4 gives key 0x20; values are identified on the wire by number, not by
        /// member name, so renaming the property keeps old data readable while changing the number
        /// does not.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"player_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? player_id
        {
            get { return _player_id; }
            set { _player_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool player_idSpecified
        {
            get { return _player_id != null; }
            set
            {
                if (value == (_player_id == null))
                    _player_id = value ? this.player_id : (int?)null;
            }
        }
        
        private bool ShouldSerializeplayer_id() { return player_idSpecified; }
        private void Resetplayer_id() { player_idSpecified = false; }
        
        private int? _tower_id;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"tower_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? tower_id
        {
            get { return _tower_id; }
            set { _tower_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool tower_idSpecified
        {
            get { return _tower_id != null; }
            set
            {
                if (value == (_tower_id == null))
                    _tower_id = value ? this.tower_id : (int?)null;
            }
        }
        
        private bool ShouldSerializetower_id() { return tower_idSpecified; }
        private void Resettower_id() { tower_idSpecified = false; }
        
        private int? _dice;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"dice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
            set
            {
                if (value == (_dice == null))
                    _dice = value ? this.dice : (int?)null;
            }
        }
        private bool ShouldSerializedice() { return diceSpecified; }
        private void Resetdice() { diceSpecified = false; }
        
        private int? _relation;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"relation", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? relation
        {
            get { return _relation; }
            set { _relation = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool relationSpecified
        {
            get { return _relation != null; }
            set
            {
                if (value == (_relation == null))
                    _relation = value ? this.relation : (int?)null;
            }
        }
        
        private bool ShouldSerializerelation() { return relationSpecified; }
        private void Resetrelation() { relationSpecified = false; }

        /// <summary>
        /// Held as a 32-bit signed int?, so nothing above int.MaxValue (2147483647) fits here; a
        /// value of that size takes five varint bytes after key 0x40 (field 8).
        /// </summary>
        private int? _relation_timestamp;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"relation_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? relation_timestamp
        {
            get { return _relation_timestamp; }
            set { _relation_timestamp = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool relation_timestampSpecified
        {
            get { return _relation_timestamp != null; }
            set
            {
                if (value == (_relation_timestamp == null))
                    _relation_timestamp = value ? this.relation_timestamp : (int?)null;
            }
        }
        
        private bool ShouldSerializerelation_timestamp() { return relation_timestampSpecified; }
        private void Resetrelation_timestamp() { relation_timestampSpecified = false; }
        
        private int? _op_timestamp;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"op_timestamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? op_timestamp
        {
            get { return _op_timestamp; }
            set { _op_timestamp = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool op_timestampSpecified
        {
            get { return _op_timestamp != null; }
            set
            {
                if (value == (_op_timestamp == null))
                    _op_timestamp = value ? this.op_timestamp : (int?)null;
            }
        }
        
        private bool ShouldSerializeop_timestamp() { return op_timestampSpecified; }
        private void Resetop_timestamp() { op_timestampSpecified = false; }

        /// <summary>
        /// online_state, battle_state, battle_type and battle_sub_type use fields 10 to 13 with
        /// keys 0x50, 0x58, 0x60 and 0x68; each is written only when non-null, so after a read an
        /// omitted state stays null and is distinct from a state of zero.
        /// </summary>
        private int? _online_state;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"online_state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? online_state
        {
            get { return _online_state; }
            set { _online_state = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool online_stateSpecified
        {
            get { return _online_state != null; }
            set
            {
                if (value == (_online_state == null))
                    _online_state = value ? this.online_state : (int?)null;
            }
        }
        
        private bool ShouldSerializeonline_state() { return online_stateSpecified; }
        private void Resetonline_state() { online_stateSpecified = false; }
        
        private int? _battle_state;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"battle_state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? battle_state
        {
            get { return _battle_state; }
            set { _battle_state = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool battle_stateSpecified
        {
            get { return _battle_state != null; }
            set
            {
                if (value == (_battle_state == null))
                    _battle_state = value ? this.battle_state : (int?)null;
            }
        }
        
        private bool ShouldSerializebattle_state() { return battle_stateSpecified; }
        private void Resetbattle_state() { battle_stateSpecified = false; }
        
        private int? _battle_type;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"battle_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? battle_type
        {
            get { return _battle_type; }
            set { _battle_type = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool battle_typeSpecified
        {
            get { return _battle_type != null; }
            set
            {
                if (value == (_battle_type == null))
                    _battle_type = value ? this.battle_type : (int?)null;
            }
        }
        
        private bool ShouldSerializebattle_type() { return battle_typeSpecified; }
        private void Resetbattle_type() { battle_typeSpecified = false; }
        
        private int? _battle_sub_type;
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"battle_sub_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? battle_sub_type
        {
            get { return _battle_sub_type; }
            set { _battle_sub_type = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool battle_sub_typeSpecified
        {
            get { return _battle_sub_type != null; }
            set
            {
                if (value == (_battle_sub_type == null))
                    _battle_sub_type = value ? this.battle_sub_type : (int?)null;
            }
        }
        
        private bool ShouldSerializebattle_sub_type() { return battle_sub_typeSpecified; }
        private void Resetbattle_sub_type() { battle_sub_typeSpecified = false; }

        /// <summary>
        /// FixedSize on a ulong selects wire type 1 (fixed64): key 0x71, computed as (14 &lt;&lt;
        /// 3) | 1, followed by exactly eight little-endian bytes whatever the value, so a large
        /// fight_id costs no more than a small one.
        /// </summary>
        private ulong? _fight_id;
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"fight_id", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public ulong? fight_id
        {
            get { return _fight_id; }
            set { _fight_id = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool fight_idSpecified
        {
            get { return _fight_id != null; }
            set
            {
                if (value == (_fight_id == null))
                    _fight_id = value ? this.fight_id : (ulong?)null;
            }
        }
        
        private bool ShouldSerializefight_id() { return fight_idSpecified; }
        private void Resetfight_id() { fight_idSpecified = false; }

        private int? _season_score;
        /// <summary>
        /// Field 15 gives key 120, computed as (15 &lt;&lt; 3) | 0, the largest field number whose
        /// key still fits in one byte; a new member numbered 16 or higher would need a two-byte
        /// key.
        /// </summary>
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"season_score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? season_score
        {
            get { return _season_score; }
            set { _season_score = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool season_scoreSpecified
        {
            get {
                return _season_score != null; 
            }
            set
            {
                if (value == (_season_score == null))
                    _season_score = value ? this.season_score : (int?)null;
            }
        }

        private bool ShouldSerializeseason_score() { return season_scoreSpecified; }
        private void Resetseason_score() { season_scoreSpecified = false; }

        /// <summary>
        /// Holds fields read from the wire that match no ProtoMember number in this class; it stays
        /// null until protobuf-net needs it.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// This explicit IExtensible implementation delegates to Extensible.GetExtensionObject,
        /// which creates the store in extensionObject on first use when createIfMissing is true and
        /// otherwise returns whatever is already there, possibly null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"pbFollowUserChange")]
    [global::System.Serializable]
    public partial class pbFollowUserChange : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// A new instance holds an empty update_list and a null count, so it serializes to nothing.
        /// </summary>
        public pbFollowUserChange() {}
        
        /// <summary>
        /// The list is created once and is readonly with only a getter, so callers add to it or
        /// clear it rather than replace it; protobuf-net appends each decoded element, so reading
        /// into an instance that already holds entries adds to them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<protobuf.pbFollowUser> _update_list = new global::System.Collections.Generic.List<protobuf.pbFollowUser>();
        /// <summary>
        /// Each element is written as its own length-delimited entry under key 0x0A (field 1, wire
        /// type 2); an empty list writes no bytes and on the wire cannot be told apart from an
        /// absent one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"update_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<protobuf.pbFollowUser> update_list
        {
            get { return _update_list; }
        }

        /// <summary>
        /// count is stored apart from update_list, and nothing here keeps it equal to
        /// update_list.Count; it is written only once assigned.
        /// </summary>
        private int? _count;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? count
        {
            get { return _count; }
            set { _count = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool countSpecified
        {
            get { return _count != null; }
            set
            {
                if (value == (_count == null))
                    _count = value ? this.count : (int?)null;
            }
        }
        
        private bool ShouldSerializecount() { return countSpecified; }
        private void Resetcount() { countSpecified = false; }


        /// <summary>
        /// The same per-instance store for unknown fields as in pbFollowUser.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
