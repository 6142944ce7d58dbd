/*
 * Brings the local resource set up to the server's resource version. Entering the state starts a
 * coroutine that downloads the server's files.txt list and compares each entry's MD5 with the
 * local files.txt. Only entries that are new or whose hash differs are downloaded into a staging
 * folder. Each finished download is checked against its listed MD5 and, on a match, copied into
 * the data folder. When nothing is pending, the local files.txt and version.txt are rewritten and
 * the machine moves to the LoadRes state.
 */
using Fsm;
using UnityEngine;

using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

namespace ELMEREX
{
    /// <summary>
    /// Holds three name-keyed maps (server list, local list, pending downloads) that Begin fills
    /// and OnDownChange drains.
    /// </summary>
    public class UpdateResourceState: GameState
    {
        /// <summary>
        /// Update cdn url,the same as version.txt   make sure the version.txt and the resource in the same current_version_dir
        /// </summary>
        public static string CDN_Url = string.Empty;


        /// <summary>
        /// One files.txt entry, parsed from a "name|md5|size" line, plus its download progress and
        /// verification result.
        /// </summary>
        public class FileItem
        {
            public string FileName;
            public string Md5;
            public string Size;

            /// <summary>
            /// Running total of the sizes reported by progress events, starting at zero.
            /// </summary>
            public int DownloadSize;

            /// <summary>
            /// Zero when the downloaded file's computed MD5 equals the listed Md5; any other value
            /// means a mismatch.
            /// </summary>
            public int Result;
            /// <summary>
            /// Set only by OnFinished, so OnDownChange can tell completion from a progress update.
            /// </summary>
            public bool IsFnished;

            public delegate void OnDownLoadChange(FileItem fi);

            /// <summary>
            /// The same callback is used for both progress and completion, so receivers must check
            /// IsFnished.
            /// </summary>
            private OnDownLoadChange _onDownloadChange;


            public FileItem(string path, string md5,string size)
            {
                this.FileName = path;
                this.Md5 = md5;
                this.Size = size;
                DownloadSize = 0;
                IsFnished = false;
            }

            /// <summary>
            /// Writes the same "name|md5|size" layout that Begin parses, so UpdateFileTxt's output
            /// can be read back.
            /// </summary>
            public string ToString()
            {
                return FileName+"|"+Md5+"|"+Size;
            }


            /// <summary>
            /// CDN_Url must already be set by Begin. For example, a URL of "base/3/" and the name
            /// "ui/a.ab" fetch "base/3/ui/a.ab" into DownloadDataPath + "ui/a.ab".
            /// </summary>
            public void Download(OnDownLoadChange change)
            {
                _onDownloadChange = change;

                var task = DownloadManager.Instance.StartDownLoad(CDN_Url + FileName,
                    PathUtil.DownloadDataPath+FileName);
                task.RegisterDownloadFinishedEvent(OnFinished);//下载成功
                task.RegisterProgressChangeEvent(DownloadedSize);//当前进度
            }

            /// <summary>
            /// Hashes the staged copy on disk rather than trusting the transfer, then reports the
            /// outcome through the callback.
            /// </summary>
            private void OnFinished()
            {
                IsFnished = true;
                //验证Md5成功
                string tempMd5 = Util.md5file(PathUtil.DownloadDataPath + FileName);

                Result = Md5.CompareTo(tempMd5);

                if (_onDownloadChange != null)
                {
                    _onDownloadChange(this);
                }
            }

            /// <summary>
            /// Adds each reported size to DownloadSize and forwards every progress event to the
            /// callback.
            /// </summary>
            private void DownloadedSize(int size)
            {
                DownloadSize += size;

                if (_onDownloadChange != null)
                {
                    _onDownloadChange(this);
                }
            }
        }

        /// <summary>
        /// Entries from the freshly downloaded server files.txt, keyed by relative file name.
        /// </summary>
        private Dictionary<string, FileItem> _filesOnServer = new Dictionary<string, FileItem>();
        /// <summary>
        /// Entries still waiting to download; OnDownChange removes them one by one and moves on
        /// when the map is empty.
        /// </summary>
        private Dictionary<string, FileItem> _files2Download = new Dictionary<string, FileItem>();
        /// <summary>
        /// Starts as the local files.txt, and verified downloads replace their entries before it is
        /// written back.
        /// </summary>
        private Dictionary<string, FileItem> _filesInLocal = new Dictionary<string, FileItem>();

        public override string name
        {
            get { return UpdateRes; }
        }

        protected internal override void OnEnter(IFsm<GameManager> fsm)
        {
            base.OnEnter(fsm);
            // The state itself cannot run a coroutine, so it runs on the FSM owner.
            fsm.Owner.StartCoroutine(Begin());
        }


        /// <summary>
        /// 获取版本号
        /// </summary>
        /// <returns></returns>
        private IEnumerator Begin()
        {
            yield return new WaitForSeconds(0.1f);

            // The resource root is the CDN base plus the server's current_version folder, e.g.
            // "base/" and "3" give "base/3/".
            CDN_Url = CheckVersionState.ServerVersionData.cdn_url + CheckVersionState.ServerVersionData.current_version+"/";
            using (WWW www = new WWW(CDN_Url+"files.txt"))
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    if (!Directory.Exists(PathUtil.DownloadDataPath))
                    {
                        Directory.CreateDirectory(PathUtil.DownloadDataPath);
                    }
                    if (File.Exists(PathUtil.DownloadDataPath + "files.txt"))
                    {
                        File.Delete(PathUtil.DownloadDataPath + "files.txt");
                    }
                    File.WriteAllText(PathUtil.DownloadDataPath + "files.txt", www.text, System.Text.Encoding.UTF8);

                    // The list is saved to the staging folder first and then read back from there
                    // line by line.
                    string[] lines = File.ReadAllLines(PathUtil.DownloadDataPath + "files.txt");

                    _filesOnServer.Clear();
                    for(int i = 0; i < lines.Length; i++)
                    {
                        string[] content = lines[i].Split('|');
                        // Rejects rooted or parent-escaping names before they are combined with
                        // local paths. An empty line splits to [""] and is logged and skipped
                        // here.
                        if (!IsRelativeFileName(content[0]))
                        {
                            Debug.LogError("Invalid file name in files.txt: " + content[0]);
                            continue;
                        }
                        FileItem f = new FileItem(content[0], content[1], content[2]);
                        // Add throws if the same file name appears twice in the list.
                        _filesOnServer.Add(f.FileName, f);
                    }

                    _filesInLocal.Clear();
                    // Local entries are not validated, and each line must have at least three '|'
                    // separated fields.
                    lines = File.ReadAllLines(PathUtil.DataPath + "files.txt");
                    for(int i = 0; i < lines.Length; i++)
                    {
                        string[] content = lines[i].Split('|');
                        FileItem f = new FileItem(content[0], content[1], content[2]);
                        _filesInLocal.Add(f.FileName, f);
                    }

                    foreach(FileItem f in _filesOnServer.Values)
                    {
                        FileItem local = null;
                        if(!_filesInLocal.TryGetValue(f.FileName,out local))
                        {//本地没有这个文件
                            _files2Download.Add(f.FileName, f);
                            continue;
                        }
                        // Hashes are compared as exact strings, so a case difference also triggers
                        // a download.
                        if(!f.Md5.Equals(local.Md5)){//表明这个文件在本地被修改
                            _files2Download.Add(f.FileName, f);
                        }
                    }

                    if(_files2Download.Count>0)
                    {
                        foreach (FileItem f in _files2Download.Values)
                        {
                            f.Download(OnDownChange);
                        }
                    }
                    else
                    {
                        //表明文件没有修改
                        UpdateVersionTxt();
                        // Nothing differs, so only version.txt is rewritten before loading
                        // resources.
                        ChangeState(_fsm, LoadRes);
                    }
                }
                else
                {
                    Debug.LogError(www.error);
                    // The connection tip's confirm asks for the list again, as the version check does.
                    TipsParam tParam = new TipsParam();
                    tParam.Key = "net_tips_4";
                    tParam.Type = TipsType.DialogWithConfirm;
                    // Retry reruns Begin from the start, including the short initial wait.
                    tParam.OnClickAction = Retry;
                    PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowTip(tParam);
                }
            }
        }

        private void Retry(int param)
        {
            _fsm.Owner.StartCoroutine(Begin());
        }

        /// <summary>
        /// Progress-only callbacks fall straight through, and the work below happens once per
        /// finished file.
        /// </summary>
        private void OnDownChange(FileItem fi)
        {
            if (fi.IsFnished)
            {
                _files2Download.Remove(fi.FileName);

                // A file whose hash does not match is removed from the pending map without being
                // copied or recorded locally.
                if (fi.Result == 0)
                {//表明这个文件下载完成
                    // Recording the server entry here makes UpdateFileTxt write the new hash for
                    // this file.
                    _filesInLocal[fi.FileName] = fi;

                    //替换本地文件
                    if(File.Exists(PathUtil.DataPath+fi.FileName))
                    {
                        File.Delete(PathUtil.DataPath + fi.FileName);
                    }

                    //创建目录
                    string dir=Path.GetDirectoryName(PathUtil.DataPath + fi.FileName);
                    // Nested names such as "ui/a.ab" need their subfolder to exist before
                    // File.Copy.
                    if(!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    //移动文件
                    File.Copy(PathUtil.DownloadDataPath+fi.FileName, PathUtil.DataPath + fi.FileName);
                    
                }

                // Reached when the last pending file finishes, whichever order the downloads
                // complete in.
                if (_files2Download.Count == 0)
                {//这表明所有的文件已经下载完毕

                    UpdateFileTxt();
                    UpdateVersionTxt();
                    ChangeState(_fsm, LoadRes);
                }
                
            }

        }

        /// <summary>
        /// "ui/a.ab" passes, while "C:/x", "/x" and "lua/../x" fail.
        /// </summary>
        private static bool IsRelativeFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || fileName.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }
            if (Path.IsPathRooted(fileName) || fileName.IndexOf(':') >= 0)
            {
                return false;
            }
            // Both separators are checked so that "..\\x" is caught as well as "../x".
            foreach (string part in fileName.Split('/', '\\'))
            {
                if (part == "..")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes every entry in _filesInLocal, one line each, in the format Begin reads from the
        /// local files.txt.
        /// </summary>
        private void UpdateFileTxt()
        {
            string path = PathUtil.DataPath + "files.txt";
            if (File.Exists(path))
            {
                FileStream fs = new FileStream(path, FileMode.Truncate, FileAccess.Write);
                fs.SetLength(0);
                fs.Close();
            }

            // Passing false to StreamWriter also overwrites, so the file holds only the lines
            // written below.
            StreamWriter sw = new StreamWriter(path, false, System.Text.Encoding.UTF8);

            foreach (FileItem f in _filesInLocal.Values)
            {
                sw.WriteLine(f.ToString());
            }
            sw.Flush();
            sw.Close();
        }

        private void UpdateVersionTxt()
        {
            string path = PathUtil.DataPath + "version.txt";
            if (File.Exists(path))
            {
                FileStream fs = new FileStream(path, FileMode.Truncate, FileAccess.Write);
                fs.SetLength(0);
                fs.Close();
            }


            StreamWriter sw = new StreamWriter(path, false, System.Text.Encoding.UTF8);

            // version.txt gets two lines, first res_version and then current_version.
            sw.WriteLine(CheckVersionState.ServerVersionData.res_version);
            sw.WriteLine(CheckVersionState.ServerVersionData.current_version);
            sw.Flush();
            sw.Close();
        }

    }
}
