/*
 * Defines the protobuf-net contracts for skill configurations and the attributes an editor can
 * read from their fields. A config_skill_editor holds a skill's frame count, cooldown, text and an
 * array of config_skill_frame entries. Each frame entry holds an action, a start frame, a length,
 * a loop flag and a config_action subclass with that action's parameters. config_skill_frame also
 * maps actions to parameter types and registers Unity vectors with the protobuf runtime model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

/// <summary>
/// Display name for a field; EditorDescriptionAttribute carries a longer text the same way.
/// </summary>
public class EditorNameAttribute : Attribute
{
    private string _name;
    public EditorNameAttribute(string name)
    {
        _name = name;
    }
    public string EditorName
    {
        get { return _name; }
        set { _name = value; }
    }
}

public class EditorDescriptionAttribute : Attribute
{
    private string _name;
    public EditorDescriptionAttribute(string name)
    {
        _name = name;
    }
    public string EditorDescription
    {
        get { return _name; }
        set { _name = value; }
    }
}
//在编辑器中隐藏
public class EditorIgnoreAttribute : Attribute
{
    /// <summary>
    /// Carries no data; its presence alone marks a field.
    /// </summary>
    public EditorIgnoreAttribute() { }
}

//预加载属性
public class PreloadAttribute : Attribute
{

    public enum EResType
    {
        GameObject,

        AudioClip,

        Texture,

        Sound,

        Effect
    }

    private EResType _type;
    /// <summary>
    /// Records which resource kind the marked field refers to.
    /// </summary>
    public PreloadAttribute(EResType e)
    {
        _type = e;
    }
    public EResType resType { get { return _type; } }
}

/// <summary>
/// 技能配置
/// </summary>
[ProtoContract]
public class config_skill_editor
{
    /// <summary>
    /// Protobuf field numbers identify members in stored data, so they must not be changed or
    /// reused for existing configurations.
    /// </summary>
    [ProtoMember(1)]
    public int id;
    [ProtoMember(2), EditorName("名称")]
    public string name;
    /// <summary>
    /// Effect compares its frame counter against this to decide when the timeline is finished.
    /// </summary>
    [ProtoMember(8), EditorName("帧数")]
    public int frame_count;
    /// <summary>
    /// Effect starts entries in array order, so they are expected to be sorted by frame_index; see
    /// Sorts.
    /// </summary>
    [ProtoMember(9), EditorIgnore]
    public config_skill_frame[] frames = new config_skill_frame[0];
    /// <summary>
    /// Copied into Skill.cd by Skill.InitCD.
    /// </summary>
    [ProtoMember(10)]
    public float cd;
    [ProtoMember(11), EditorName("技能描述")]
    public string describe;
    [ProtoMember(12), EditorName("技能图标")]
    public string icon;
    [ProtoMember(13),EditorName("技能名称")]
    public string skillName;

    //添加按技能阶段 搜集的 图标索引
    [EditorIgnore]
    public Dictionary<CallBackSkillType, config_skill_frame[]> frameList = new Dictionary<CallBackSkillType, config_skill_frame[]>();

    public void SortFrames()
    {
    }

    /// <summary>
    /// Example: with frame_index values 5 then 2, Effect waits at frame 2 for the first entry and
    /// starts both at 5; after sorting, the entry at 2 starts at frame 2. List.Sort is not stable,
    /// so entries sharing a frame_index may change order.
    /// </summary>
    public void Sorts()
    {
        // Null, empty and single-element arrays are left as they are.
        if (frames == null || frames.Length <= 1) return;
        List<config_skill_frame> tmpSort = new List<config_skill_frame>();
        tmpSort.AddRange(frames);

        tmpSort.Sort(delegate(config_skill_frame a, config_skill_frame b)
        {
            if (a.frame_index < b.frame_index)
            {
                return -1;
            }
            else if (a.frame_index > b.frame_index)
            {
                return 1;
            }
            return 0;
        });

        // frames is replaced with a new array rather than sorted in place.
        frames = tmpSort.ToArray();
    }

    //技能开火用
    public void Sorts_WaitFire()
    {
        if (frames == null || frames.Length <= 1) return;
        List<config_skill_frame> tmpSort = new List<config_skill_frame>();
        tmpSort.AddRange(frames);
        tmpSort.Sort(delegate (config_skill_frame a, config_skill_frame b) { return 0; });
        frames = tmpSort.ToArray();
    }
}

[ProtoContract]
public class config_skill_frame
{
    /// <summary>
    /// Deserialization picks the parameter subclass from the ProtoInclude tags on config_action,
    /// not from this field; Create builds a data object whose type matches an action.
    /// </summary>
    [ProtoMember(3, IsRequired = true, OverwriteList = true), EditorName("动作"), EditorIgnore]
    public SkillFrameAction action;
    [ProtoMember(4, IsRequired = true, OverwriteList = true), EditorName("回调类型"), EditorIgnore]
    public CallBackSkillType callBackType;
    [ProtoMember(5, IsRequired = true, OverwriteList = true), EditorName("关键帧开始索引")]
    public int frame_index;
    /// <summary>
    /// Length in timeline frames; Effect ends a non-looping processor once the frame counter
    /// reaches frame_index plus this value.
    /// </summary>
    [ProtoMember(6, IsRequired = true, OverwriteList = true), EditorName("关键帧帧数长度")]
    public int frame_length = 1;
    [ProtoMember(7, IsRequired = true, OverwriteList = true), EditorName("关键帧数据参数")]
    public config_action data;
    /// <summary>
    /// Looping frames skip that length-based end and join the active loop processor's set, keeping
    /// the loop going until the processor finishes itself.
    /// </summary>
    [ProtoMember(8, IsRequired = true, OverwriteList = true), EditorName("循环标志")]
    public bool loop;

    /// <summary>
    /// Parameter type for each action, alongside Effect.ActionProcessors, which gives the runtime
    /// processor for the same action.
    /// </summary>
    public static Dictionary<SkillFrameAction, Type> action_types = new Dictionary<SkillFrameAction, Type>();
    static config_skill_frame()
    {
        //增加对unity数据的支持
        var v3=       ProtoBuf.Meta.RuntimeTypeModel.Default.Add(typeof(Vector3), false);
                      // Vector3 and Vector2 are added to the default runtime model without default
                      // behaviour, with their x, y and z fields listed, so protobuf-net can
                      // serialize fields such as positionOffset. This registration runs the first
                      // time config_skill_frame is used.
                      v3.AddField(1, "x");
                      v3.AddField(2, "y");
                      v3.AddField(3, "z");
        var v2 = ProtoBuf.Meta.RuntimeTypeModel.Default.Add(typeof(Vector2), false);
                     v2.AddField(1, "x");
                     v2.AddField(2, "y");

        action_types[SkillFrameAction.LOOP] = typeof(config_action_loop);
        action_types[SkillFrameAction.ATTACK] = typeof(config_action_attack);
        action_types[SkillFrameAction.PLAY_SOUND] = typeof(config_action_play_sound);
        action_types[SkillFrameAction.PLAY_ANIMATE] = typeof(config_action_play_animate);
        action_types[SkillFrameAction.EFFECT] = typeof(config_action_create_effect);
        action_types[SkillFrameAction.PROCESSER] = typeof(config_action_processer);
        action_types[SkillFrameAction.SHAKE] = typeof(config_action_shake_camera);
        action_types[SkillFrameAction.DELETE_EFFECT] = typeof(config_action_delete_effect);
        action_types[SkillFrameAction.CHANGE_STATUS] = typeof(config_action_chang_status);
    }
    /// <summary>
    /// Returns a new, default-valued parameter object for the action, or null when the action has
    /// no registered type.
    /// </summary>
    public static config_action Create(SkillFrameAction action)
    {
        if (action_types.ContainsKey(action))
        {
            return Activator.CreateInstance(action_types[action]) as config_action;
        }
        return null;
    }
}

/// <summary>
/// Subclass tags 1 to 9 are written into stored data to say which parameter type follows, so they
/// must stay stable.
/// </summary>
[ProtoContract]
[ProtoInclude(1, typeof(config_action_loop))]
[ProtoInclude(2, typeof(config_action_attack))]
[ProtoInclude(3, typeof(config_action_play_sound))]
[ProtoInclude(4, typeof(config_action_play_animate))]
[ProtoInclude(5, typeof(config_action_create_effect))]
[ProtoInclude(6, typeof(config_action_processer))]
[ProtoInclude(7, typeof(config_action_shake_camera))]
[ProtoInclude(8, typeof(config_action_delete_effect))]
[ProtoInclude(9, typeof(config_action_chang_status))]
public class config_action
{

}


[ProtoContract]
public class config_action_loop : config_action
{
    [ProtoMember(1, IsRequired = true, OverwriteList = true), EditorName("循环次数")]
    public int loop_count = 1;
}

[ProtoContract]
public class config_action_attack : config_action
{
    [ProtoMember(1, IsRequired = true, OverwriteList = true), EditorName("弹道ID")]
    public string id;
    [ProtoMember(2, IsRequired = true, OverwriteList = true), EditorName("弹道名称")]
    public string name = "firebase";
}
[ProtoContract]
public class config_action_play_sound : config_action
{
    [ProtoMember(1, IsRequired = true, OverwriteList = true), EditorName("音效表ID")]
    public int id;
}
[ProtoContract]
public class config_action_play_animate : config_action
{
    [ProtoMember(1, IsRequired = true, OverwriteList = true), EditorName("动画状态名称")]
    public string name;
    [ProtoMember(3, IsRequired = true, OverwriteList = true), EditorName("播放动画的对象标识")]
    public EffectOffsetTarget target;
    [ProtoMember(4, IsRequired = true, OverwriteList = true), EditorName("ui父级")]
    public string uiObj;
    [ProtoMember(5, IsRequired = true, OverwriteList = true), EditorName("对象名称")]
    public string objName;
}

[ProtoContract]
public class config_action_create_effect : config_action
{
    [ProtoMember(1, IsRequired = true, OverwriteList = true), EditorName("特效名称")]
    public string name;
    [ProtoMember(2, IsRequired = true, OverwriteList = true), EditorName("参考对象")]
    public EffectOffsetTarget offsetTarget;
    [ProtoMember(3, IsRequired = true, OverwriteList = true), EditorName("根据轴进行旋转")]
    public bool rotByAxis = true;
    /// <summary>
    /// Vector3 fields depend on the registration in config_skill_frame's static constructor.
    /// </summary>
    [ProtoMember(4, IsRequired = true, OverwriteList = true), EditorName("特效位置偏移")]
    public Vector3 positionOffset;
    [ProtoMember(5, IsRequired = true, OverwriteList = true), EditorName("特效旋转偏移")]
    public Vector3 rotationOffset;
    [ProtoMember(6, IsRequired = true, OverwriteList = true), EditorName("正常攻击才展示"), EditorIgnore]
    public bool onlyShowByCompleteFire = false;
    [ProtoMember(7, IsRequired = true, OverwriteList = true), EditorName("深度根据轴进行偏移（如鳄鱼头）")]
    public bool deepRotByAxis;
    [ProtoMember(8, IsRequired = true, OverwriteList = true), EditorName("ui父级")]
    public string uiObj;
    [ProtoMember(9, IsRequired = true, OverwriteList = true), EditorName("特效父级")]
    public bool inParent;
    [ProtoMember(10, IsRequired = true, OverwriteList = true), EditorName("特效显示名称")]
    public string showName;
    [ProtoMember(11, IsRequired = true, OverwriteList = true), EditorName("延迟帧数生成")]
    public int delayFrame;
    [ProtoMember(12, IsRequired = true, OverwriteList = true), EditorName("大小重置")]
    public bool resetScale;
    [ProtoMember(13, IsRequired = true, OverwriteList = true), EditorName("特效父级路径")]
    public string parentPath;
    [ProtoMember(14, IsRequired = true, OverwriteList = true), EditorName("名称拼接")]
    public bool formatName;
}

[ProtoContract]
public class config_action_processer : config_action
{
    [ProtoMember(1, IsRequired = true, OverwriteList = true), EditorName("回调ID")]
    public int id;
    /// <summary>
    /// Same enum as the key type of Skill.allSkillCallBack.
    /// </summary>
    [ProtoMember(2, IsRequired = true, OverwriteList = true), EditorName("回调函数名")]
    public ProcessCallBack callback;
}

[ProtoContract]
public class config_action_shake_camera : config_action
{
    [ProtoMember(1, IsRequired = true, OverwriteList = true), EditorName("抖动对象路径")]
    public string path;
    [ProtoMember(2, IsRequired = true, OverwriteList = true), EditorName("抖动持续时间")]
    public float Duration;
    [ProtoMember(4, IsRequired = true, OverwriteList = true), EditorName("抖动强度")]
    public float Strenth;
    [ProtoMember(5, IsRequired = true, OverwriteList = true), EditorName("抖动频次")]
    public int Vibraro;
    [ProtoMember(6, IsRequired = true, OverwriteList = true), EditorName("随机角度范围")]
    public float Randoness;

}

[ProtoContract]
public class config_action_delete_effect : config_action
{
    [ProtoMember(1, IsRequired = true, OverwriteList = true), EditorName("特效名称")]
    public string name;
    [ProtoMember(2, IsRequired = true, OverwriteList = true), EditorName("参考类型")]
    public EffectOffsetTarget offsetTarget;
    [ProtoMember(3, IsRequired = true, OverwriteList = true), EditorName("ui父级")]
    public string uiObj;
}

//改变游戏物件的状态
[ProtoContract]
public class config_action_chang_status : config_action
{
    [ProtoMember(1, IsRequired = true, OverwriteList = true), EditorName("要查找的对象名称")]
    public string name;                                                     //查找的对象名称
    [ProtoMember(2, IsRequired = true, OverwriteList = true), EditorName("参考对象")]
    public EffectOffsetTarget offsetTarget;                                 //对象查找路径
    [ProtoMember(3, IsRequired = true, OverwriteList = true), EditorName("显示状态")]
    public bool setActive;                                                  //查找到对象设置显示状态
    [ProtoMember(4, IsRequired = true, OverwriteList = true), EditorName("路径")]
    public string path;
    [ProtoMember(5, IsRequired = true, OverwriteList = true), EditorName("名称拼接")]
    public bool formatName;
}
