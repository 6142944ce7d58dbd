/*
 * Both classes are protobuf-net contracts, and each ProtoMember number is that field's tag in the
 * saved bytes. A tag must stay with its field and must not be reused, or stored files are read
 * into the wrong fields.
 */
using ProtoBuf;

/// <summary>
/// Device settings, saved by Data to PathUtil.GameSettingPath with protobuf-net.
/// </summary>
[ProtoContract]
public class GameSetting
{
    /// <summary>
    /// A tag missing from a stored file leaves its field at 0 or false after loading.
    /// </summary>
    [ProtoMember(1)] public float _bgmVolume;
    [ProtoMember(2)] public float _soundFxVolume;
    [ProtoMember(3)] public bool _bgmEnabled;
    [ProtoMember(4)] public bool _soundFxEnabled;
    [ProtoMember(5)] public bool _openAi;
    [ProtoMember(6)] public bool QuickRot;
    [ProtoMember(7)] public bool DefaultRSolution;
    [ProtoMember(8)] public bool RSolution1;
    [ProtoMember(9)] public bool RSolution2;
    [ProtoMember(10)] public float RotThreshold;
    [ProtoMember(11)] public int RotThresholdJugeType;
    [ProtoMember(12)] public bool EnableVibrate;
    [ProtoMember(13)] public int MatchSubId;
    [ProtoMember(14)] public int SeasonSubId;
    [ProtoMember(15)] public int NiuDanMaxCount;
    [ProtoMember(16)] public int NiuDanUnlockCount;
}

/// <summary>
/// Per-player settings, saved by Data to PathUtil.GameSettingPath + "_" + user id.
/// </summary>
[ProtoContract]
public class ProfileGameSetting
{
    /// <summary>
    /// These are the same four values as GameSetting tags 13 to 16, but under tags 1 to 4.
    /// </summary>
    [ProtoMember(1)] public int MatchSubId;
    [ProtoMember(2)] public int SeasonSubId;
    [ProtoMember(3)] public int NiuDanMaxCount;
    [ProtoMember(4)] public int NiuDanUnlockCount;
}
