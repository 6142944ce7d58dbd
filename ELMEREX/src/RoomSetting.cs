/*
 * Protobuf-serialized room options. The turn time setter clamps values into the minimum and
 * maximum range, so those two bounds must be set before the turn time.
 */
using UnityEngine;

[ProtoBuf.ProtoContract]
public class RoomSetting
{
	[ProtoBuf.ProtoMember(1)]
	private int _turnTime;

	public int TurnTime
    {
        get { return _turnTime; }
        set {
			_turnTime = value;
			// Min is applied before Max, so with Min 10 and Max 60 a value of 90 becomes 60, and
			// if Min exceeds Max the result is Max. Deserialization writes the field directly and
			// skips this clamp.
			if (_turnTime < MinTurnTime) _turnTime = MinTurnTime;
			if (_turnTime > MaxTurnTime) _turnTime = MaxTurnTime;
		}
    }
	
	[ProtoBuf.ProtoMember(2)]
	public int MaxTurnTime;
	[ProtoBuf.ProtoMember(3)]
	public int MinTurnTime;
    [ProtoBuf.ProtoMember(4)]
    public bool IsShowItem;
    [ProtoBuf.ProtoMember(5)]
    public string MasterVersion;
    [ProtoBuf.ProtoMember(6)]
    public bool IsShowHP;
    [ProtoBuf.ProtoMember(7)]
    public int DiceType;

}
