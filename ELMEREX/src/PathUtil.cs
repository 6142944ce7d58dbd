/*
 * Builds folder paths for each platform from Unity's Application paths: a data folder, download
 * and extract folders, the packaged content folder and the update-config folder. GetResPath
 * prefers a file under DataPath and otherwise uses the packaged content path, and it records the
 * chosen path in a static dictionary. CheckPath and CheckTargetPath treat a path that has a dot
 * after its last slash as a file path. They test its folder, or create the folder level by level.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class PathUtil
{
    /// <summary>
    /// 数据存放目录路径
    /// </summary>
    public static string DataPath
    {
        get
        {
            // Mobile is checked first, so on phones data goes into a GameName subfolder of
            // persistentDataPath, while the Windows player reads it from streamingAssetsPath.
            if (Application.isMobilePlatform)
            {
                return Application.persistentDataPath + "/" + GameName + "/";
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                return Application.streamingAssetsPath + "/";
            }
            else  if (Application.isEditor == true)
            {
                return Application.dataPath + "/StreamingAssets/";
            }
            else
            {
                return Application.dataPath + "/StreamingAssets/";
            }
        }
    }

    /// <summary>
    /// 游戏数据下载路径
    /// </summary>
    public static string DownloadDataPath
    {
        get
        {
            if (Application.isMobilePlatform)
            {
                return Application.persistentDataPath + "/download/";
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                return Application.persistentDataPath + "/download/";
            }
            else if (Application.isEditor == true)
            {
                return Application.persistentDataPath + "/download/";
            }
            else
            {
                // Only builds that are neither mobile, the Windows player nor the editor put
                // downloads under StreamingAssets. All the others use persistentDataPath.
                return Application.dataPath + "/StreamingAssets/download/";
            }

        }
    }

    /// <summary>
    /// 解压资源中的路径
    /// </summary>
    public static string ExtractDataPath
    {
        get
        {
            if (Application.isMobilePlatform)
            {
                return Application.persistentDataPath + "/Extract/";
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                return Application.persistentDataPath + "/Extract/";
            }
            else if (Application.isEditor == true)
            {
                return Application.persistentDataPath + "/Extract/";
            }
            else
            {
                return Application.dataPath + "/StreamingAssets/Extract/";
            }
        }
    }


    /// <summary>
    /// 应用程序内容路径
    /// </summary>
    public static string AppContentPath()
    {
        string path = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                // On Android the packaged files sit inside the APK, so the path is a jar:file URL
                // to its assets folder. iOS uses the Raw folder under dataPath.
                path = "jar:file://" + Application.dataPath + "!/assets/";
                break;
            case RuntimePlatform.IPhonePlayer:
                path = Application.dataPath + "/Raw/";
                break;
            default:
                path = Application.dataPath + "/StreamingAssets/";
                break;
        }
        return path;
    }

    /// <summary>
    /// 检测目标路径是否存在
    /// </summary>
    public static bool CheckPath(string targetPath)
    {
        targetPath = targetPath.Replace('\\', '/');

        // Example: for "a/b/c.txt", p is 5 and p2 is 3, so only "a/b" is checked. For "a.b/c", p
        // is 1 and p2 is 3, so the dot belongs to a folder name and the whole path is kept.
        int p = targetPath.LastIndexOf('.');
        int p2 = targetPath.LastIndexOf('/');
        if (p > 0 && p2 < p)
        {
            targetPath = targetPath.Substring(0, p2);
        }

        if (System.IO.Directory.Exists(targetPath))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 检测目标目录是否存在，如果不存在则新建
    /// </summary>
    public static void CheckTargetPath(string targetPath)
    {
        //整理路径
        targetPath = targetPath.Replace('\\', '/');

        int p = targetPath.LastIndexOf('.');
        int p2 = targetPath.LastIndexOf('/');

        if (p > 0 && p2 < p)
        {
            targetPath = targetPath.Substring(0, p2);
        }

        //如果目标目录不存在，则创建
        if (System.IO.Directory.Exists(targetPath))
        {
            return;
        }

        // The folder is built one segment at a time, and each missing level is created. For "a/b"
        // it checks "a/" and then "a/b/".
        string[] pathDirList = targetPath.Split('/');

        string tempPath = string.Empty;

        int length = pathDirList.Length;
        for (int i = 0; i < length; i++)
        {
            tempPath += pathDirList[i] + '/';
            if (!System.IO.Directory.Exists(tempPath))
            {
                System.IO.Directory.CreateDirectory(tempPath);
            }
        }

    }


    /// <summary>
    /// 获取文件资源路径，如果数据目录有返回数据目录，没有跳到包内资源目录
    /// </summary>
    public static string GetResPath(string path)
    {

        string targetPath = null;

        // DataPath is tried first, so an updated copy placed there overrides the file packaged
        // with the app.
        targetPath = DataPath + path;

        //热跟新文件，如果在数据目录下没有则读取包内资源
        if (!File.Exists(targetPath))
        {
            targetPath = AppContentPath() + path;
        }

        // Each call records the resolved path in cachePath under the relative path, replacing any
        // earlier entry.
        cachePath[path] = targetPath;

        return targetPath;
    }

    /// <summary>
    /// 获取更新路径 （进入游戏更新）
    /// </summary>
    /// <returns>The update config path.</returns>
    public static string GetUpdateConfigPath()
    {
        // Update config lives in persistentDataPath on mobile and in streamingAssetsPath on every
        // other platform.
        if (Application.isMobilePlatform)
        {
            return Application.persistentDataPath + "/";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            return Application.streamingAssetsPath + "/";
        }
        else if (Application.isEditor == true)
        {
            return Application.streamingAssetsPath + "/";
        }
        else
        {
            return Application.streamingAssetsPath + "/";
        }

    }

    private static string weoponDir = "weapons";
    private static string characterModel = "personmodel";
    private static string effect = "effect";
    /// <summary>
    /// These static paths are set once, when the class is first initialised.
    /// </summary>
    public static string GameSettingPath = Application.persistentDataPath + "/gamesetting";//游戏设置路径
    public static string ChatDataPath = Application.persistentDataPath + "/chatdata";//保存聊天信息路径
    public static string GameRuleSettingPath = Application.persistentDataPath + "/rulesetting";//游戏规则设置
    private static string GameName = "mfzz";//游戏名
    /// <summary>
    /// cachePath maps a relative resource path to the full path that GetResPath last chose for it.
    /// </summary>
    private static Dictionary<string, string> cachePath = new Dictionary<string, string>();
}
