/*
 * Carries a season daily reward message for protobuf-net: two optional integers and a repeated
 * list of pbKv entries, each bound to its proto field number. Optional values live in nullable
 * backing fields. The matching Specified, ShouldSerialize and Reset members let the serializer
 * write a field only when it holds a value.
 */
namespace protobuf
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"pbSeasonDailyReward")]
    public class pbSeasonDailyReward : global::ProtoBuf.IExtensible
    {
        private int? _is_reward;
        private int? _next_time;

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"is_reward", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? is_reward
        {
            get { return _is_reward; }
            set { _is_reward = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool is_rewardSpecified
        {
            get { return _is_reward != null; }
            // Acts only when the requested state differs from the current one. Assigning false to
            // a set value clears it to null. Assigning true never supplies a value, so a null
            // field stays null.
            set { if (value == (_is_reward == null)) _is_reward = value ? this.is_reward : (int?)null; }
        }
        private bool ShouldSerializeis_reward() { return is_rewardSpecified; }
        private void Resetis_reward() { is_rewardSpecified = false; }

        /// <summary>
        /// The list is get-only and created with the object, so deserializing adds decoded entries
        /// to this same list instead of replacing it.
        /// </summary>
        private readonly global::System.Collections.Generic.List<pbKv> _rewards = new global::System.Collections.Generic.List<pbKv>();
        [global::ProtoBuf.ProtoMember(2, Name=@"rewards", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<pbKv> rewards
        {
            get { return _rewards; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"next_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int? next_time
        {
            get { return _next_time; }
            set { _next_time = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool next_timeSpecified
        {
            get { return _next_time != null; }
            set { if (value == (_next_time == null)) _next_time = value ? this.next_time : (int?)null; }
        }
        private bool ShouldSerializenext_time() { return next_timeSpecified; }
        private void Resetnext_time() { next_timeSpecified = false; }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
