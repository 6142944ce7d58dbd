/*
 * Decides at startup whether the game enters directly, updates resources, or stops on a tip. On
 * entry it checks network reachability, then runs a coroutine on the scene's GameManager. That
 * coroutine reads version.txt from the writable data path and from the packaged content path, and
 * resets the data path when the packaged client version differs. It then queries the server with
 * up to five attempts. The reply sets the static gateway fields, and comparing client and resource
 * versions picks the next state. Version strings and the parsed reply live in public static
 * fields, so their values persist when the state is entered again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Fsm;
using fastJSON;

namespace ELMEREX{
    public class CheckVersionState:GameState{

        /// <summary>
        /// First line of the packaged version.txt, the resource version.
        /// </summary>
        public static string innerRes = string.Empty;

        /// <summary>
        /// Second line of the packaged version.txt, the client version.
        /// </summary>
        public static string innerClient = string.Empty;

        /// <summary>
        /// Resource version from the data-path copy; stays at its previous value when that file is
        /// missing, and is replaced by innerRes when the packaged client changes.
        /// </summary>
        public static string outerRes = string.Empty;

        /// <summary>
        /// Client version from the data-path copy; empty on a first run, and a one-line file leaves
        /// it null, which also fails the comparison with innerClient.
        /// </summary>
        public static string outClient = string.Empty;

        /// <summary>
        /// Parsed server reply, assigned only after a request without error.
        /// </summary>
        public static VersionData ServerVersionData;

        public override string name
        {
            get
            {
                return CheckVersion;
            }
        }

        private GameManager mgr ;

        /// <summary>
        /// Placeholders 0 to 3 are filled in ServerVersion with innerClient, the device unique id,
        /// the develop channel and the platform channel.
        /// </summary>
        private string ServerUrl = "https://dev.game.example:5555/version_info/v1?version={0:G}&phone_id={1:G}&platform_id={2:G}&sub_platform_id={3:G}";

        protected internal override void OnEnter(IFsm<GameManager> fsm)
        {
            
            base.OnEnter(fsm);

            // Without network the nettips view is shown, and closing it triggers OnRetry.
            if(GameNetManager.NetworkReachable())
            {
                // mgr is assigned only here, and both coroutines run on it.
                mgr = GameObject.Find("Manager").GetComponent<GameManager>();
                mgr.StartCoroutine(CheckLocalVersion());
            }
            else
            {
                var netPst = PresenterMgr.Instance.GetPresenter("nettips");
                netPst.OpenView("nettips");
                NetTipsView view = netPst.GetView("nettips") as NetTipsView;
                view.SetTipsMode(NetTipsMode.Tips,"key3",false);
                view.ViewCloseEvent += OnRetry;
            }
        }

        private void OnRetry(BaseView v)
        {
            // Unsubscribing first keeps each close to one retry, since a failing OnEnter
            // subscribes again.
            v.ViewCloseEvent -= OnRetry;
            // Requests this state's own name to run the check again.
            ChangeState(_fsm,CheckVersion);
        }

        protected internal override void OnUpdate(IFsm<GameManager> fsm, float elapseSeconds)
        {
            base.OnUpdate(fsm, elapseSeconds);
        }

        /// <summary>
        /// 读取本地版本信息
        /// </summary>
        /// <returns></returns>
        private IEnumerator CheckLocalVersion()
        {
            yield return new WaitForSeconds(0.1f);
            // In the editor both file handling and the server query are skipped.
            if(Application.isEditor)
            {
                //直接进入游戏
                mgr.ConnectNetwork();
                ChangeState(_fsm,EnterGame);
                yield break;
            }


            //先读取本地的文件
            if (File.Exists(PathUtil.DataPath + "version.txt"))
            {
                StreamReader outReader = new StreamReader(PathUtil.DataPath + "version.txt");
				outerRes = outReader.ReadLine();
				outClient = outReader.ReadLine();
				outReader.Close();
			}

            //读取内部的文件
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// On iPhone the packaged file is fetched with WWW and read from its bytes; other
				// platforms use File.ReadAllLines, which needs at least two lines.
				WWW www = new WWW(PathUtil.AppContentPath() + "version.txt");
				yield return www;

                StreamReader reader = new StreamReader(new MemoryStream(www.bytes));
				innerRes = reader.ReadLine();
				innerClient = reader.ReadLine();
			}
            else
            {
				string[] lines = File.ReadAllLines(PathUtil.AppContentPath() + "version.txt");
				innerRes = lines[0];
				innerClient = lines[1];
			}
            // Example: data path holds client 1.0.2 and the package holds 1.0.3, so the data
            // directory is wiped, recreated and seeded from the package; an empty outClient on a
            // first run also enters here.
            if (!innerClient.Equals(outClient))
            {
				//使用了新的发行包,则清掉原文件
                if (!string.IsNullOrEmpty(outClient) && Directory.Exists(PathUtil.DataPath)) {
					Directory.Delete(PathUtil.DataPath, true);
				}

                if (!Directory.Exists(PathUtil.DataPath))
                {
					Directory.CreateDirectory(PathUtil.DataPath);
				}

				// Records the packaged versions as the new local versions.
				FileStream fs = new FileStream(PathUtil.DataPath + "version.txt",FileMode.OpenOrCreate,FileAccess.ReadWrite);
				StreamWriter sw = new StreamWriter(fs);
				sw.WriteLine(innerRes);
				sw.WriteLine(innerClient);
				sw.Flush();
				sw.Close();
				fs.Close();

                // Copies the packaged files.txt line by line into the data path, with the same
                // platform split as version.txt.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
					WWW www = new WWW(PathUtil.AppContentPath() + "files.txt");
					yield return www;

                    StreamReader reader = new StreamReader(new MemoryStream(www.bytes));
					FileStream files = new FileStream(PathUtil.DataPath + "files.txt", FileMode.OpenOrCreate,FileAccess.ReadWrite);
					StreamWriter swriter = new StreamWriter(files);
					string line = null;
					line = reader.ReadLine();
					while (line != null)
                    {
						swriter.WriteLine(line);
						line = reader.ReadLine();
					}
					reader.Close();
					swriter.Flush();
					swriter.Close();
					files.Close();
				}
                else
                {
					string[] lines = File.ReadAllLines(PathUtil.AppContentPath() + "files.txt");
					FileStream files = new FileStream(PathUtil.DataPath + "files.txt",FileMode.OpenOrCreate,FileAccess.ReadWrite);
					StreamWriter swriter = new StreamWriter(files);
					for (int i = 0; i < lines.Length; i++)
                    {
						swriter.WriteLine(lines[i]);
					}
					swriter.Flush();
					swriter.Close();
					files.Close();
				}

                //对比本地的版本
                outClient = innerClient;
                outerRes = innerRes;
			}//if (!innerClient.Equals(outClient))


			//联网检测版本
			CheckServerVersion();

            yield break;
        }

        /// <summary>
        /// 版本检测
        /// </summary>
        private void CheckServerVersion()
        {
            // Also called from Continue, so each retry repeats only the server query, not the
            // local file step.
            mgr.StartCoroutine(ServerVersion());
        }
        private IEnumerator ServerVersion(){
            WWW www = null;
            // Tries up to five requests, stops at the first success and waits one second after
            // each failure; www keeps the last attempt.
            for (int i = 0; i < 5; i++)
            {
                www = new WWW(string.Format(ServerUrl,innerClient,Device.getUniqueId(), GlobalStaticData.DevelopChannel,GlobalStaticData.PlatformChannel));
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(1);
                }
            }
            if (string.IsNullOrEmpty(www.error))
            {
                ServerVersionData = JSON.ToObject<VersionData>(www.text);
                // A non-zero error_code shows the same error tip as a failed request.
                if (ServerVersionData.error_code == 0){
                    // Gateway address and port are set before ConnectNetwork uses them.
                    if(ServerVersionData.game_server_stat != 2 && ServerVersionData.game_server_stat != 3){
                        GameNetManager.gateway_ip = ServerVersionData.gateway_ip;
                        GameNetManager.gateway_port = ServerVersionData.gateway_port;
                        //联网成功开启网络监听
						mgr.ConnectNetwork();

                        // A client version that differs from current_version goes to
                        // TipsForNewClient instead of choosing a state.
                        if (!outClient.Equals(ServerVersionData.current_version))
                        {
                            TipsForNewClient();
                        }else {
                            // Example: local resource 12 and server 12 enter the game; server 13
                            // moves to UpdateRes.
                            if (outerRes.Equals(ServerVersionData.res_version)){
                                ChangeState(_fsm, GameState.EnterGame);
                            }else {
                                ChangeState(_fsm, GameState.UpdateRes);
                            }

                            www.Dispose();
                        }
					}else if(ServerVersionData.game_server_stat == 2){
                        //维护中
                        int timestamp = (int)ServerVersionData.maintain_timestamp;
                        TipsPresent tp = (TipsPresent)PresenterMgr.Instance.GetPresenter("tips");
                        TipsParam tParam = new TipsParam();
                        tParam.Key = "net_tips_2";
                        var t = GameUtil.TimeStampToDateTime(timestamp);
                        tParam.Formats = new string[]{t.ToString()};
                        tParam.Type = TipsType.DialogWithConfirm;
                        tParam.OnClickAction = Continue;
                        tp.ShowTip(tParam);


                    }else if(ServerVersionData.game_server_stat == 3){
                        // Status 3 shows net_tips_11, and confirming it retries the query.
                        TipsPresent tp = (TipsPresent)PresenterMgr.Instance.GetPresenter("tips");
                        TipsParam tParam = new TipsParam();
                        tParam.Key = "net_tips_11";
                        tParam.Type = TipsType.DialogWithConfirm; 
                        tParam.OnClickAction = Continue;
                        tp.ShowTip(tParam);
                    }
                }
                else 
                {
					ShowErrorMsg();
				}
            }else{
                ShowErrorMsg();
            }

		}

        /// <summary>
        /// Confirming this tip calls Continue and repeats the server query.
        /// </summary>
        private void ShowErrorMsg()
        {
            TipsPresent tp = (TipsPresent)PresenterMgr.Instance.GetPresenter("tips");
            TipsParam tParam = new TipsParam();
            tParam.Key = "net_tips_9";
            tParam.Type = TipsType.DialogWithConfirm;
            tParam.OnClickAction = Continue;
            tp.ShowTip(tParam);
        }

		public void Continue(int param)
        {
            // The int argument is ignored.
            CheckServerVersion();
		}

         private void TipsForNewClient(){
         }

        /// <summary>
        /// 对测试后台进行检测
        /// </summary>
        /// <returns></returns>
        private IEnumerator Begin()
        {
            // Begin fetches a pipe-separated text and compares its first two trimmed fields with
            // the bundled version TextAsset; a match moves to UpdateRes, and a request error is
            // only logged.
            yield return new WaitForSeconds(0.1f);
            using (WWW www = new WWW("http://build.example/version.txt"))
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    string[] contents = www.text.Split('|');
                    var res = Resources.Load<TextAsset>("version");
                    string[] local = res.text.Split('|');
                    if (contents[0].Trim() == local[0].Trim() && contents[1].Trim() == local[1].Trim())
                    {
                        ChangeState(_fsm, UpdateRes);
                    }
                }
                else
                {
                    Debug.LogError(www.error);
                }
            }
        }

    }
}
