/*
 * Holds a level content list for one PvE level set. LoadPVE reads it from a JSON file named by
 * name in the JsonTable folder. LoadConfig loads the prebuilt table asset of the same name from
 * the pve asset bundle. Both need an explicit name, with no default.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PVEConfigTable : ScriptableObject
{
    public List<config_level_content> PVELevelContent = null;

    /// <summary>
    /// Console and Windows player builds read from streamingAssets; other platforms read from
    /// dataPath.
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

    public void LoadPVE(string name)
    {
        PVELevelContent = ReadJsonTable<config_level_content>(Path.Combine(GetTablePath(), name + ".json"));
    }

    public void Dispose()
    {

    }

    public static PVEConfigTable LoadConfig(string name)
    {
        string path = PathUtil.GetResPath("pve/" + name);
        AssetBundle assetBundle = AssetBundle.LoadFromFile(path);
        if (assetBundle != null)
        {
            // The asset inside the bundle carries the same name as the bundle. Unload(false) keeps
            // it usable after the bundle is released.
            PVEConfigTable assetData = assetBundle.LoadAsset<PVEConfigTable>(name);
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
