/*
 * Replaces a label's text with the language-table value for Key when the component awakes, and
 * again whenever UpdateText is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using TMPro;

public class Localization : MonoBehaviour {
    public string Key = string.Empty;
    void Awake () {
        UpdateText();
    }

    public void UpdateText()
    {
        if (!string.IsNullOrEmpty(Key))
        {
            // Logs an error and stops if the language table has not been read yet. An empty or
            // unknown Key leaves the text unchanged.
            if (Data.Languages == null)
            {
                Debug.LogError("配置表尚未读取");
                return;
            }
            config_language cl = null;
            if (!Data.Languages.TryGetValue(Key, out cl))
            {
                return;
            }
            // If a GameObject has both a Text and a TextMeshProUGUI, both receive the value.
            var text = GetComponent<Text>();
            if (text != null)
            {
                text.text = cl.value;
            }
            var txt = GetComponent<TextMeshProUGUI>();
            if (txt != null)
            {
                var type = cl.GetType();
                BindingFlags flag = BindingFlags.Public | BindingFlags.Instance;
                FieldInfo[] fieldInfoArray = type.GetFields(flag);
                for (int i = 0; i < fieldInfoArray.Length; i++)
                {
                    txt.text = cl.value;
                }
            }
        }
    }
}
