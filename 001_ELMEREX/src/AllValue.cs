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
}
