/*
 * Holds a list of language entries, loaded in one of two ways. LoadLanguage reads a JSON file
 * named after the language from the JsonTable folder. LoadConfig loads a prebuilt table asset
 * named "config" from that language's asset bundle. Both default to the lowercased system language
 * and map "chinese" to "chinesesimplified".
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LanguageConfigTable : ScriptableObject
{
    public List<config_language> Languages = null;

    /// <summary>
    /// Console and Windows player builds read from streamingAssets; other platforms read from
    /// dataPath. Example: "english" resolves to JsonTable/english.json under that root.
    /// </summary>
    public static string GetTablePath()
    {
        if (Application.isConsolePlatform)
        {
            return Application.streamingAssetsPath + "/JsonTable/";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            return Application.streamingAssetsPath + "/JsonTable/";
        }
        return Application.dataPath + "/JsonTable/";
    }

    public void LoadLanguage(string name = null)
    {
        if(string.IsNullOrEmpty(name))
        {
            // The SystemLanguage enum name is lowercased, so ChineseSimplified becomes
            // "chinesesimplified".
            name = Application.systemLanguage.ToString().ToLower();
        }

        if (name == "chinese")
        {
            name = "chinesesimplified";
        }
        Languages = ReadJsonTable<config_language>(Path.Combine(GetTablePath(), name + ".json"));
    }

    public void Dispose()
    {

    }

    public static LanguageConfigTable LoadConfig(string name = null)
    {
        if (string.IsNullOrEmpty(name))
        {
            name = Application.systemLanguage.ToString().ToLower();
        }

        if (name == "chinese")
        {
            name = "chinesesimplified";
        }

        string path = PathUtil.GetResPath("language/" + name + "/" + "config");
        // LoadFromFile returns null when the bundle cannot be loaded, and LoadConfig then returns
        // null.
        AssetBundle assetBundle = AssetBundle.LoadFromFile(path);

        if(assetBundle!=null)
        {
            LanguageConfigTable assetData = assetBundle.LoadAsset<LanguageConfigTable>("config");
            // Unload(false) releases the bundle but keeps the already loaded asset usable.
            assetBundle.Unload(false);
            return assetData;
        }

        return null;
    }

    public static List<T> ReadCSVTable<T>(string path, int data_start_line = 3, Dictionary<string, string> key2key = null) where T : new()
    {
        return CsvReader.ReadCSVTable<T>(path, data_start_line, key2key);
    }

    public static List<T> ReadJsonTable<T>(string path) where T : new()
    {
        return JsonReader.ReadJsonTable<T>(path);
    }
}
