/*
 * Drives the connect and login handshake and decides where the client goes after login.
 * C2S_GameServer asks the gateway for a game server, S2C_GameServer connects the Game client to
 * it, and C2S_Login sends platform credentials and device details. S2C_Login keeps the reply in
 * LoginAck and handles the already-logged-in case, while CheckToEnterGame reads LoginAck and
 * in_fight_status to start the guide fight, move to the dungeon transition or open the main scene.
 * Session checks, stop notices and the fight dialog share in_fight_status, and saved credentials
 * let a forced login be resent.
 */
using UnityEngine;
using System.IO;
using ProtoBuf;
using protobuf;
using ELMEREX;
using TinyNet;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace ELMEREX
{
    public class LoginModel : IModel
    {
        public string Name
        {
            get { return "login"; }
        }

        private Presenter m_presenter = null;
        public Presenter presenter
        {
            get
            {
                return m_presenter;
            }

            set
            {
                m_presenter = value;
            }
        }

        /// <summary>
        /// CheckToEnterGame reads ret and in_fight from this, so it must run after S2C_Login has
        /// set it.
        /// </summary>
        public pbLoginAck LoginAck;

        /// <summary>
        /// Set by login, session checks and EnterFightOrNot; EnterFightOrNot writes 2, the one
        /// value for which CheckToEnterGame queues no dialog.
        /// </summary>
        private int in_fight_status = 0;

        /// <summary>
        /// Credentials of the last sent login, kept so ForceLoginOrNot can resend them with force
        /// 1.
        /// </summary>
        private string _tmpuid = string.Empty;
        private string _tmptoken = string.Empty;

        public int InFightStatus
        {
            get
            {
                return in_fight_status;
            }
            set
            {
                in_fight_status = value;
            }
        }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        /// <summary>
        /// Handler names must match the method names exactly, including S2C_SessioCheck.
        /// </summary>
        public void RegistNetMessage()
        {
            NetMessageManager.registMessage(Login, "S2C_Login", this);
            NetMessageManager.registMessage(SessionCheck, "S2C_SessioCheck", this);
            NetMessageManager.registMessage(StopClient, "S2C_StopClient", this);
            NetMessageManager.registMessage(GameServer, "S2C_GameServer", this);

        }

        /// <summary>
        /// Only the GameServer id triggers a send; other ids are ignored.
        /// </summary>
        public void SendNetMsg(short msgid)
        {
            if(msgid == GameServer)
            {
                C2S_GameServer();
            }
        }

        public void PreViewData(string[] param)
        {//预览数据

        }

        private short Login = 10000;

        private short SessionCheck = 10002;

        private short StopClient = 10004;

        private short GameServer = 10005;

        /// <summary>
        /// Uses the user_id saved in PlayerPrefs, or 0 when none is stored, and goes over the
        /// gateway client.
        /// </summary>
        public void C2S_GameServer()
        {
            BinaryWriter writer = GameNetManager.BeginSend(GameServer, TinyNet.ClientType.GateWay, TinyNet.PackageType.RC4);
            pbServerReq pb = new pbServerReq();
            if (PlayerPrefs.HasKey("user_id"))
            {
                pb.user_id = PlayerPrefs.GetInt("user_id");
            }
            else
            {
                pb.user_id = 0;
            }
            Serializer.Serialize<pbServerReq>(writer.BaseStream, pb);
            GameNetManager.EndSend(TinyNet.ClientType.GateWay, true);
        }

        /// <summary>
        /// A missing or zero ret means success and connects the game client to the returned
        /// address; any other ret does nothing.
        /// </summary>
        public void S2C_GameServer(pbServerAck ack)
        {
            if (ack.ret == null || ack.ret.Value == 0)
            {
                string ip = ack.ip;
                int port = ack.port.Value;
                GameNetManager.Connect(ip, port, TinyNet.ClientType.Game);
            }
        }


        /// <summary>
        /// If CheckAndAutoConnect fails, nothing is sent and the saved credentials stay as they
        /// were; they are stored only after the send. root is 2 for a rooted device, else 1.
        /// </summary>
        public void C2S_Login(string uid, string token = "", int force = 0)
        {
            if (!GameNetManager.instance.CheckAndAutoConnect())
                return;
            
            BinaryWriter writer = GameNetManager.BeginSend(Login,TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            pbLogin tmp = new pbLogin();
            tmp.platform_uid = uid;
            tmp.token = token;
            tmp.platform_id = GlobalStaticData.DevelopChannel;
            tmp.refer = GlobalStaticData.PlatformRefer;
            tmp.game_version = Application.version;
            tmp.force = force;
            tmp.sdk_id = GlobalStaticData.PlatformChannel;

            pbDevice device = new pbDevice();
            device.brand = Device.getModel();
            device.network = Device.getNetName();
            device.operate_system = Device.getSystem();
            device.operators = Device.getSDK();
            device.phone_id = Device.getUniqueId();
            device.resolution = Device.getResolution();
            device.root = Device.isRoot() ? 2 : 1;

            tmp.device = device;
            Serializer.Serialize<pbLogin>(writer.BaseStream, tmp);
            GameNetManager.EndSend(TinyNet.ClientType.Game, true);
            _tmpuid = uid;
            _tmptoken = token;
        }

        /// <summary>
        /// Time.realtimeSinceStartup at the last successful login, shared by all instances.
        /// </summary>
        public static float LastLoginTime = 0;
        /// <summary>
        /// Set on a successful login and never cleared in this class; while true, ret 2 shows no
        /// force-login dialog.
        /// </summary>
        public bool LoginFlag = false;

        /// <summary>
        /// ret 2 opens a confirm/cancel dialog whose choice goes to ForceLoginOrNot unless
        /// LoginFlag is set; ret 1 does nothing at first. ret 0 sets LoginFlag and LastLoginTime
        /// and tracks success; every other ret, 1 and 2 included, is tracked as an error with its
        /// number as text.
        /// </summary>
        public void S2C_Login(pbLoginAck ack)
        {
            LoginAck = ack;
            if (LoginAck.ret.Value == 1)
            {
                
            }
            else if (LoginAck.ret.Value == 2)
            {
                if (!LoginFlag)
                {
                    TipsPresent TP = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                    TipsParam tp = new TipsParam();
                    tp.Key = "login_tips_3";
                    tp.LeftBtnKey = "dialog_tip4";
                    tp.RightBtnKey = "dialog_tip5";
                    tp.Type = TipsType.DialogWithConfirmCancel;
                    tp.OnClickAction = ForceLoginOrNot;
                    TP.ShowTip(tp);
                }
            }

            if (LoginAck.ret.Value == 0)
            {
                LoginFlag = true;
            }
            if (LoginAck.ret.Value == 0)
            {
                LastLoginTime = Time.realtimeSinceStartup;
                SDKManager.Instance.TrackEv(TNGameEv.ENTER_GAME, TNRet.SUCC, "success");
            }
            else {
                SDKManager.Instance.TrackEv(TNGameEv.ENTER_GAME, TNRet.ERR, LoginAck.ret.Value.ToString());
            }
        }

        /// <summary>
        /// LastLvInfo is refreshed before ret is checked, so it runs even after a failed login. On
        /// success the login view closes, GuideManager is added if missing and initialised, and the
        /// command managers and "GuideStep" timer are reset before a route is chosen.
        /// </summary>
        public void CheckToEnterGame()
        {
            UserPresent user = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel userModel = user.GetModel();
            userModel.LastLvInfo.UpdateRecord();
            if (LoginAck.ret.Value == 0)
            {
                in_fight_status = LoginAck.in_fight.Value;
                GameEventManager.fireIn(GameEventManager.LoginSuccess, new object[] { TinyNet.ClientType.Game, 0 });
                PresenterMgr.Instance.CloseView("login");
                GuideManager guide = Util.AddMissingComponent<GuideManager>(GameManager.Instance.gameObject);
                guide.Init();
                FightCmdMgr.Instance.Reset();
                CommandEffectMgr.Instance.Reset();
                TimeManager.Instance.GetTimer("GuideStep").SafeRemove();
                // When GuideData.list lacks 10001, the guide fight starts on a timeline: door
                // animation at once, Guide battle setup and transition at 2.2 s, battle loading
                // view at 2.7 s.
                if(!userModel.GuideData.list.Contains(10001))
                {
                    Sequence seq = DOTween.Sequence();
                    seq.AppendCallback(() =>
                    {
                        MainScene.Instance.doorAni.Play("open");
                    });
                    seq.AppendInterval(2.2f);
                    seq.AppendCallback(() =>
                    {
                        BattleManager.battleType = BattleType.Guide;
                        GuideCmdMgr.Instance.CreateFightData();
                        GameTransition.Instance.StartIn();
                    });
                    seq.AppendInterval(0.5f);
                    seq.AppendCallback(() =>
                    {
                        PresenterMgr.Instance.OpenView("battleloading");
                    });
                } else
                {
                    FightPresent fight = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                    FightModel fightModel = fight.GetModel();
                    bool start = true;
                    // Any dungeon entry with status 0 sends the client to the "Transition" scene;
                    // a null status does not equal 0, so it doesn't count.
                    for (int i = 0; i < fightModel.DungeonData.list.Count; i++)
                    {
                        int? tmp = fightModel.DungeonData.list[i].status;
                        if(tmp == 0)
                        {
                            start = false;
                            break;
                        }
                    }
                    if (!start)
                    {
                        SceneTransition.Mode = GameMode.Dungeon;
                        if (BattleManager.Instance.CurrentBattle != null) 
                        {
                            BattleManager.Instance.CurrentBattle.OnDestroy();
                        }
                        SceneManager.LoadScene("Transition");
                    } else
                    {//正常进入游戏
                        PresenterMgr.Instance.GetPresenter<MainPresent>("main").InitMainScene(true);
                        // For every fight state other than 2, ShowFightDialog is queued to run
                        // once the main scene finishes initialising.
                        if (in_fight_status != 2)
                        {
                            MainPresent MainView = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
                            MainView.SetMainInitFinishCallBack(ShowFightDialog);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// States 1, 3 and 4 each set their own text and button keys, state 3 without a left key;
        /// the choice goes to EnterFightOrNot.
        /// </summary>
        public void ShowFightDialog()
        {
            TipsPresent TP = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            TipsParam tp = new TipsParam();
            if (in_fight_status == 1)
            {
                tp.Key = "login_tips_1";
                tp.LeftBtnKey = "dialog_tip1";
                tp.RightBtnKey = "dialog_tip2";
            }
            if (in_fight_status == 3)
            {
                tp.Key = "login_tips_2";
                tp.RightBtnKey = "dialog_tip3";
            }
            if (in_fight_status == 4)
            {
                tp.Key = "dialog_tip6";
                tp.LeftBtnKey = "common_33";
                tp.RightBtnKey = "dialog_tip2";
            }
            tp.Type = TipsType.DialogWithConfirmCancel;
            tp.OnClickAction = EnterFightOrNot;
            TP.ShowTip(tp);
        }
        
        /// <summary>
        /// Only param 0 resends the login, with force 1.
        /// </summary>
        public void ForceLoginOrNot(int param)
        {
            if (param == 0)
            {
                C2S_Login(_tmpuid, _tmptoken, 1);
            }
        }

        /// <summary>
        /// Sets state 2 first, so a later CheckToEnterGame queues no dialog again. Param 0 rejoins
        /// as a Default battle via ConnectServer; anything else asks to exit the fight.
        /// </summary>
        public void EnterFightOrNot(int param)
        {
            in_fight_status = 2;
            FightPresent fight = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel fightModel = fight.GetModel();
            if (param == 0)
            {
                BattleManager.battleType = BattleType.Default;
                fightModel.ConnectServer();
            }
            else
            {
                fightModel.C2S_ExitFight();
            }
        }

        /// <summary>
        /// Passes false to EndSend, unlike the login request.
        /// </summary>
        public void C2S_SessioCheck(int id)
        {
            BinaryWriter writer = GameNetManager.BeginSend(SessionCheck,TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            pbSessionCheck pb = new pbSessionCheck();
            pb.user_id = id;
            Serializer.Serialize<pbSessionCheck>(writer.BaseStream, pb);
            GameNetManager.EndSend(TinyNet.ClientType.Game, false);
        }

        /// <summary>
        /// ret 2 goes back to login through StopClientCB; ret 1 calls Resend on the game client and
        /// stores the fight state. Other values do nothing.
        /// </summary>
        public void S2C_SessioCheck(pbSessionCheckAck ack)
        {
            if (ack.ret.Value == 2)
            {
                StopClientCB(0);
            }
            if (ack.ret.Value == 1)
            {
                NetClient client = GameNetManager.GetClient(TinyNet.ClientType.Game);
                client.Resend();
                int fightstate = ack.in_fight.Value;
                in_fight_status = ack.in_fight.Value;
                // Outside a fight and for states other than 1, 3 and 4, an open room is checked
                // with the server and its views give way to the main view.
                if ((GameNetManager.GameNetStatus != GameStatus.Fight)
                    && (fightstate != 1) && (fightstate != 3) && (fightstate != 4))
                {
                    RoomPresent Room = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
                    if (Room.HasOpenView())
                    {
                        PresenterMgr.Instance.GetPresenter<RoomPresent>("room").GetModel<RoomModel>().C2S_CheckRoom();
                        Room.CloseAllView();
                        PresenterMgr.Instance.GetPresenter<MainPresent>("main").OpenView("main");
                    }
                }
                // Passes the server's fight state with LoginSuccess, where CheckToEnterGame passes
                // 0.
                GameEventManager.fireIn(GameEventManager.LoginSuccess, new object[] { TinyNet.ClientType.Game, fightstate });
                // Net loading stays open only while a Default-type battle exists.
                if (BattleManager.Instance.CurrentBattle == null || BattleManager.battleType != BattleType.Default)
                {
                    UIManager.Instance.CloseNetLoading();
                }
            }
            

        }

        /// <summary>
        /// A missing type reads as 0. Types 1, 3 and 4 show their message with StopClientCB on
        /// confirm; type 2 shows the end time converted from its timestamp and sets no click
        /// action.
        /// </summary>
        public void S2C_StopClient(pbStopClient stop)
        {
            int type = stop.type.GetValueOrDefault();
            TipsPresent TP = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            TipsParam tp = new TipsParam();
            tp.Type = TipsType.DialogWithConfirm;
            if (type == 1)
            {
                tp.Key = "net_tips_1";
                tp.OnClickAction = StopClientCB;
            }
            if (type == 2)
            {
                tp.Key = "net_tips_2";
                int time = stop.end_timestamp.GetValueOrDefault();
                System.DateTime start = GameUtil.TimeStampToDateTime(time);
                tp.Formats = new string[] {start.ToString()};
            }
            if (type == 3)
            {
                tp.Key = "net_tips_3";
                tp.OnClickAction = StopClientCB;
            }
            if (type == 4)
            {
                tp.Key = "net_tips_4";
                tp.OnClickAction = StopClientCB;
            }

            TP.ShowTip(tp);
        }

        /// <summary>
        /// Ignores param; finds the object named "Manager", returns to login, then reconnects the
        /// game client.
        /// </summary>
        public void StopClientCB(int param)
        {
            GameManager gm = GameObject.Find("Manager").GetComponent<GameManager>();
            gm.BackToLogin();
            GameNetManager.ConnectClient(TinyNet.ClientType.Game);
        }
    }
}
