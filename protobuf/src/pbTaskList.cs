/*
 * Describes a task-list message: a repeated list of pbTask entries under tag 1 and three optional
 * integers for normal_task_time, act_task_time and is_new. The list is created with the object and
 * never replaced, so callers add to it directly. Each integer uses the nullable-plus-Specified
 * pattern, so only assigned values reach the wire. Unknown tags are preserved through the
 * extension store.
 */
using System;
using System.Collections.Generic;
namespace protobuf
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="pbTaskList")]
  public class pbTaskList : global::ProtoBuf.IExtensible
  {
    public pbTaskList() {}
    
    /// <summary>
    /// Each pbTask is written as its own length-prefixed sub-message under tag 1, in list order; an
    /// empty list writes nothing and reads back empty.
    /// </summary>
    private readonly global::System.Collections.Generic.List<pbTask> _task_list = new global::System.Collections.Generic.List<pbTask>();
    [global::ProtoBuf.ProtoMember(1, Name="task_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<pbTask> task_list
    {
      get { return _task_list; }
    }

    private int? _normal_task_time;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="normal_task_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? normal_task_time
    {
      get { return _normal_task_time; }
      set { _normal_task_time = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool normal_task_timeSpecified
    {
      get { return _normal_task_time != null; }
      // Setting false on a present value clears it, so 30 becomes null; setting true while null
      // leaves it null, so a value must be assigned through normal_task_time.
      set { if (value == (_normal_task_time== null)) _normal_task_time = value ? this.normal_task_time : (int?)null; }
    }
    private bool ShouldSerializenormal_task_time() { return normal_task_timeSpecified; }
    private void Resetnormal_task_time() { normal_task_timeSpecified = false; }
    
    private int? _act_task_time;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="act_task_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? act_task_time
    {
      get { return _act_task_time; }
      set { _act_task_time = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool act_task_timeSpecified
    {
      get { return _act_task_time != null; }
      set { if (value == (_act_task_time== null)) _act_task_time = value ? this.act_task_time : (int?)null; }
    }
    private bool ShouldSerializeact_task_time() { return act_task_timeSpecified; }
    private void Resetact_task_time() { act_task_timeSpecified = false; }
    
    private int? _is_new;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="is_new", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int? is_new
    {
      get { return _is_new; }
      set { _is_new = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool is_newSpecified
    {
      get { return _is_new != null; }
      set { if (value == (_is_new== null)) _is_new = value ? this.is_new : (int?)null; }
    }
    /// <summary>
    /// protobuf-net checks this before writing is_new, so a null is skipped but an explicit 0 is
    /// sent.
    /// </summary>
    private bool ShouldSerializeis_new() { return is_newSpecified; }
    private void Resetis_new() { is_newSpecified = false; }
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Returns the store for unrecognised fields, creating it on demand only when createIfMissing
    /// is true.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
