// Stand-in for the platform SDK's Device: reports this machine.
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using UnityEngine;

public static class Device
{
    static string uniqueId;

    // A random id made on first use and kept in the file "device_id" under Application.persistentDataPath.
    public static string getUniqueId()
    {
        if (uniqueId != null) return uniqueId;
        string path = Path.Combine(Application.persistentDataPath, "device_id");
        if (File.Exists(path)) uniqueId = File.ReadAllText(path).Trim();
        if (string.IsNullOrEmpty(uniqueId))
        {
            uniqueId = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, uniqueId);
        }
        return uniqueId;
    }

    public static string getModel() { return Environment.MachineName; }
    public static string getNetName() { return NetworkInterface.GetIsNetworkAvailable() ? "lan" : "none"; }
    public static string getSystem() { return RuntimeInformation.OSDescription; }
    public static string getSDK() { return ""; }
    public static string getResolution() { return Screen.width + "*" + Screen.height; }
    public static bool isRoot() { return false; }
}
