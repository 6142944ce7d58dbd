/// <summary>
/// Declares fixed message-name strings and KeyValuesUpdate, which pairs a string key with an object
/// value. The text of WearEquip is "ResetCurSelectEquipID", so code comparing received names sees
/// that string, not the constant's name.
/// </summary>
public class AllMessageName
{
    public const string CurMainShipConfig = "CurMainShipConfig";
    public const string TypeOfEquipment = "TypeOfEquipment";
    public const string WearEquip = "ResetCurSelectEquipID";
    public const string GetDecomposeItem = "GetDecomposeItem";
    public const string SendCalEquipmentFinalPower = "SendCalEquipmentFinalPower";
    public const string GetCalEquipmentFinalPower = "GetCalEquipmentFinalPower";
    public const string OpenNotice = "OpenNotice";
    public const string InitNotice = "InitNotice";
    public const string ItemChange = "ItemChange";
    public const string EmailChange = "EmailChange";
    public const string EventChange = "EventChange";
}

/// <summary>
/// 传递更新的key和obj
/// </summary>
public class KeyValuesUpdate
{
    string _Key;
    public string Key
    {
        get
        {
            return _Key;
        }
    }
    object _Values;
    public object Values
    {
        get { return _Values; }
    }
    /// <summary>
    /// Both fields are set only here and have no setters, so the key and value stay fixed once
    /// built.
    /// </summary>
    public KeyValuesUpdate(string key, object valueObj)
    {
        _Key = key;
        _Values = valueObj;
    }
}
