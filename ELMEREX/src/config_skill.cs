using UnityEngine;

/// <summary>
/// config_skill
/// </summary>
public class config_skill {
    public int id;          //ID
    public string name;                //名字
    public int[] targettype;           //目标类型
    public string[] tips;              //小气泡提示
    public string effect;              //技能的实现方法
    /// <summary>
    /// Not marked Serializable like the other rows; funcparams entries are untyped and must be cast
    /// by the reader.
    /// </summary>
    public object[] funcparams;          //技能实现方法的参数
}
