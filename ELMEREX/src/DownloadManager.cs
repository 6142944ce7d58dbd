using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads files in the background. Each download is a DownloadTask whose events are raised in a
/// later frame, so they can be registered after StartDownLoad returns.
/// </summary>
public class DownloadManager : MonoBehaviour
{
    public class DownloadTask
    {
        public readonly string Url;
        public readonly string LocalPath;
        private Action _finished;
        private Action<int> _progressChanged;

        public DownloadTask(string url, string localPath)
        {
            Url = url;
            LocalPath = localPath;
        }

        public void RegisterDownloadFinishedEvent(Action onFinished)
        {
            _finished += onFinished;
        }

        /// <summary>
        /// The handler gets the number of bytes newly arrived.
        /// </summary>
        public void RegisterProgressChangeEvent(Action<int> onProgress)
        {
            _progressChanged += onProgress;
        }

        internal void RaiseProgress(int bytes)
        {
            if (_progressChanged != null)
            {
                _progressChanged(bytes);
            }
        }

        internal void RaiseFinished()
        {
            if (_finished != null)
            {
                _finished();
            }
        }
    }

    private static DownloadManager _instance;

    public static DownloadManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("DownloadManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DownloadManager>();
            }
            return _instance;
        }
    }

    public DownloadTask StartDownLoad(string url, string localPath)
    {
        DownloadTask task = new DownloadTask(url, localPath);
        StartCoroutine(Download(task));
        return task;
    }

    /// <summary>
    /// The file is written whole once it has arrived. A failed download is logged and raises no
    /// event.
    /// </summary>
    private IEnumerator Download(DownloadTask task)
    {
        WWW www = new WWW(task.Url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Download failed: " + task.Url + " " + www.error);
            www.Dispose();
            yield break;
        }
        byte[] bytes = www.bytes;
        www.Dispose();
        string dir = Path.GetDirectoryName(task.LocalPath);
        if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllBytes(task.LocalPath, bytes);
        task.RaiseProgress(bytes.Length);
        task.RaiseFinished();
    }
}
