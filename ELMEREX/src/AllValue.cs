using UnityEngine;

/// <summary>
/// Mutable value type, so copies are independent; change it through ref or reassign it.
/// </summary>
public struct AllValue
{
    public GameObject obj;
    public bool _notUse;
    public Vector3 position;
    public Quaternion rotation;
    public Transform parent;
    public Vector3 scale;
    public int resourceId;
}
public enum BattleType
{
    Default, 
    Guide, 
    Observer, 
    Pve, 
    Dungeon, 
    Test, 
    // Before any battle has been chosen; no branch takes it.
    None = -1,
    // The PvP battle: BattleLoadingView creates a RubikBattle for it and callers set Default before it opens.
    Pvp = Default,
    PVP = Default,
    Fight = Default,
    Live = Default,
    Replay = Default,
    Daily = Default,
    // Server battle_type of a friend in a fight (ChatListView reads the same field as 1..4).
    SingleBattle = 1,
    RandomDouble = 2,
    CreateRoom = 3,
    RoomDouble = 4,
}
