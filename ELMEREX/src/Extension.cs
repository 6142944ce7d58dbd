using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public static class Extension
{
    /// <summary>
    /// 拓展方法-文本设置语言（参数只填写key）
    /// </summary>
    /// <param name="text"></param>
    /// <param name="key"></param>
	public static void SetText(this Text text, string key)
	{
		// The key is looked up in the language table; the text shows the translated value.
		text.text = Data.GetLanguageValue(key);
	}

    /// <summary>
    /// 拓展方法-文本设置语言（参数选填args）
    /// </summary>
    /// <param name="text"></param>
    /// <param name="key"></param>
    /// <param name="args"></param>
    public static void Format(this Text text, string key, params object[] args)
    {
        // The translated value is the format string, so its placeholders must match args.
        text.text = string.Format(Data.GetLanguageValue(key), args);
    }

    /// <summary>
    /// 将数值组合在一起（keys）
    /// </summary>
    /// <param name="text"></param>
    /// <param name="keys"></param>
    public static void Combine(this Text text, params object[] keys)
    {
        text.text = string.Empty;
        for (int i = 0; i < keys.Length; i++)
        {
            // Each key goes through ToString and the results are joined in order; no args are
            // formatted.
            text.text += Data.GetLanguageValue(keys[i].ToString());
        }
    }

    /// <summary>
    /// 用于合成带参数翻译的key
    /// </summary>
    /// <param name="text"></param>
    /// <param name="key1"></param>
    /// <param name="key2"></param>
    /// <param name="ind"></param>
    /// <param name="args"></param>
    public static void Combine(this Text text, string key1, string key2, int ind, params object[] args)
    {
        // ind 1 formats key1 with args; any other value formats key2.
        if (ind == 1)//带参数的在前
        {
            text.text = string.Format(Data.GetLanguageValue(key1), args);
            text.text += Data.GetLanguageValue(key2);
        }
        else//带参数的在后
        {
            text.text = Data.GetLanguageValue(key1);
            text.text += string.Format(Data.GetLanguageValue(key2), args);
        }
    }


    #region 灰色图片
    /// <summary>
    /// 拓展方法-设置灰色图片
    /// </summary>
    /// <param name="target"></param>
    public static void SetGray(this MaskableGraphic target)
	{
        // The grey material is loaded with target.gameObject passed to the resource manager.
        target.material = ResourceManager.Instance.LoadMaterial("materials/gray", target.gameObject);
	}

    /// <summary>
    /// 拓展方法-取消灰色
    /// </summary>
    /// <param name="target"></param>
	public static void UnSetGray(this MaskableGraphic target)
	{
		// Setting the material to null restores the graphic's default material; any custom
		// material set before is lost.
		target.material = null;
	}

    /// <summary>
    /// 给所有子child设置为灰色
    /// </summary>
    /// <param name="target"></param>
    public static void SetGray(this GameObject target)
    {
        // Includes inactive children? No: GetComponentsInChildren without true skips inactive
        // objects, so graphics hidden now stay coloured.
        MaskableGraphic[] mgArr = target.GetComponentsInChildren<MaskableGraphic>();
        for (int i = 0; i < mgArr.Length; i++ )
        {
            SetGray(mgArr[i]);
        }
    }

    /// <summary>
    /// 给所有子child取消灰色
    /// </summary>
    /// <param name="target"></param>
    public static void UnSetGray(this GameObject target)
    {
        MaskableGraphic[] mgArr = target.GetComponentsInChildren<MaskableGraphic>();
        for (int i = 0; i < mgArr.Length; i++)
        {
            UnSetGray(mgArr[i]);
        }
    }
    #endregion
}
