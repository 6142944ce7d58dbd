/*
 * Handles the client's system-level protocol: the startup handshake sent to the gateway with
 * device details, GM text commands, heartbeats, server time sync and server error reports.
 * RegistNetMessage binds the error, heartbeat, timestamp and startup ids to private handlers by
 * name. Error reports are filtered by code, looked up in the error config and shown as tips. Some
 * codes also leave a fight, return to login or close room views.
 */
using protobuf;
using System;
using System.Collections.Generic;
using System.IO;
using TinyNet;
using UnityEngine;

namespace ELMEREX
{
    public class SystemModel : IModel
    {
        private Presenter m_presenter;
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
        /// 错误信息提示协议
        /// </summary>
        public short ErrorP = 9001;

        /// <summary>
        /// 启动协议
        /// </summary>
        public static short StartUp = 9002;

        /// <summary>
        /// 服务器时间
        /// </summary>
        public static short SERVER_TIMESTAMP = 9003;

        /// <summary>
        /// 心跳协议
        /// </summary>
        public static short HeartBeat = 9006;

        /// <summary>
        /// Message id used by SendGM; no response handler is registered for it.
        /// </summary>
        public static short GM = 9009;

        public string Name
        {
            get
            {
                return "system";
            }
        }

        public void Clear()
        {

        }

        public void Init()
        {
          
        }

        /// <summary>
        /// 网络协议的注册
        /// </summary>
        public void RegistNetMessage()
        {
            // Handlers are private methods found through the string names given here, so renaming
            // one breaks its binding without a compile error.
            NetMessageManager.registMessage(ErrorP, "OnSystemError", this);
            NetMessageManager.registMessage(HeartBeat, "HandleHeartBeat", this);
            NetMessageManager.registMessage(SERVER_TIMESTAMP, "GetTimestamp", this);
            NetMessageManager.registMessage(StartUp, "HandleStartUp", this);
        }
        /// <summary>
        /// 发送服务器协议
        /// </summary>
        /// <param name="msgid"></param>
        public void SendNetMsg(short msgid)
        {
            // Only the startup id is handled; any other id sends nothing.
            if (msgid == StartUp)
            {
                // Startup goes to the gateway client rather than the game client. Its body holds
                // the version string, the channel id and a device record.
                BinaryWriter writer = GameNetManager.BeginSend(StartUp, ClientType.GateWay, PackageType.RC4);
                pbStartUp start = new pbStartUp();


                start.game_version = "0.7.0";//游戏版本
                start.platform_id = GlobalStaticData.DevelopChannel;//渠道id

                pbDevice c = new pbDevice();
                c.brand = Device.getModel();
                c.network = Device.getNetName();
                c.operate_system = Device.getSystem();
                c.operators = Device.getSDK();
                c.phone_id = Device.getUniqueId();
                c.resolution = Device.getResolution();
                // Rooted devices are reported as 2 and all others as 1.
                c.root = (Device.isRoot() ? 2 :1);

                start.device = c;
                ProtoBuf.Serializer.Serialize(writer.BaseStream, start);



                GameNetManager.EndSend(ClientType.GateWay, false);
            }
        }

        /// <summary>
        /// Wraps the command text in a pbIdString and sends it to the game client.
        /// </summary>
        public void SendGM(string message)
        {
            BinaryWriter writer = GameNetManager.BeginSend(GM, ClientType.Game, PackageType.RC4);
            pbIdString id = new pbIdString();
            id.id = message;
            ProtoBuf.Serializer.Serialize(writer.BaseStream, id);
            GameNetManager.EndSend(ClientType.Game, false);
        }

        /// <summary>
        /// Forwards each heartbeat to the presenter's GetHeartBeat. The presenter must be a
        /// SystemPresent, or the cast throws.
        /// </summary>
        private void HandleHeartBeat(object obj)
        {
            ((SystemPresent)m_presenter).GetHeartBeat();
        }

        private void HandleStartUp(object obj)
        {

        }

        /// <summary>
        /// Passes the server timestamp together with Unity's realtimeSinceStartup at the moment of
        /// receipt, pairing server time with the local clock.
        /// </summary>
        private void GetTimestamp(pbId32 ack)
        {
            int num = ack.id.Value;
            TimeManager.Instance.UpdateServerTime(num, Time.realtimeSinceStartup);
        }

        /// <summary>
        /// 后端服务器报错
        /// </summary>
        /// <param name="error"></param>
        private void OnSystemError(pbError error)
        {
            // Code 0 is ignored and 2001 is dropped without a tip. Codes 33 and 34 send the player
            // back to login. Any other code shows a tip only if Data.Error_codes has an entry for
            // it, so unknown codes produce nothing.
            if (error.error_code != 0)
            {
                if (error.error_code.Value == 2001)
                {
                    return;
                }

                if (error.error_code.Value == 34 || error.error_code.Value == 33)
                {
                    //网关正在重新分配请求，请重新登陆
                    GameManager.Instance.BackToLogin();
                    return;
                }

                config_error_code cec = null;

                if (Data.Error_codes.TryGetValue(error.error_code.GetValueOrDefault(), out cec))
                {
                    // Server arguments become tip format values only when the list is not empty.
                    if (error.args != null && error.args.Count > 0)
                    {
                        ProcessErrorCode(cec, error.args);
                    }
                    else
                    {
                        ProcessErrorCode(cec);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a default tip keyed by the config's error_desc, shown at once, with ps as format
        /// values. Codes 2004 and 2013 also leave the fight and quit it on click, and 2002 closes
        /// any open room views. Every call ends by closing the network loading indicator.
        /// </summary>
        private void ProcessErrorCode(config_error_code cec, List<string> ps = null)
        {
            TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            TipsParam tpTipsParam = new TipsParam();
            tpTipsParam.Type = TipsType.Default;
            tpTipsParam.Key = cec.error_desc;
            tpTipsParam.DirectShow = true;
            if (ps != null)
            {
                tpTipsParam.Formats = ps.ToArray();
            }

            // For example, 2013 during a battle whose FightModel has a ResultList, while the
            // finish view is closed, turns the tip into a confirm dialog and calls WaitForFinish
            // before ExitFight(true). 2004 only sets the click action and exits the fight.
            if (cec.error_code == 2004 || cec.error_code == 2013)
            {
                if (cec.error_code == 2013)
                {
                    tpTipsParam.Type = TipsType.DialogWithConfirm;

                    if (BattleManager.Instance.CurrentBattle != null)
                    {
                        FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                        FightModel fm = fp.GetModel();
                        if (fm.ResultList != null)
                        {
                            FinishPresent p = PresenterMgr.Instance.GetPresenter<FinishPresent>("finish");
                            if (!p.HasOpenView())
                            {
                                BattleManager.Instance.CurrentBattle.WaitForFinish();
                            }
                        }
                    }
                }
                tpTipsParam.OnClickAction = TryQuitFight;
                GameNetManager.instance.ExitFight(true);
            }
            // For 2004 and 2013 the tip is shown after ExitFight has already been called.
            tp.ShowTip(tpTipsParam);

            if (cec.error_code == 2002)
            {
                //房间错误
                RoomPresent r = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
                if (r.HasOpenView())
                {
                    r.CloseAllView();
                }
            }

            UIManager.Instance.CloseNetLoading();
        }

        /// <summary>
        /// Click handler for the fight-exit tips; it does nothing when no battle is current. Sound
        /// is stopped first. A dungeon battle is destroyed and the game returns to login. Any other
        /// battle type is destroyed, cleared from BattleManager, and the main scene is rebuilt with
        /// InitMainScene(false).
        /// </summary>
        public void TryQuitFight(int param)
        {
            if (BattleManager.Instance.CurrentBattle != null)
            {
                BattleBase battle = BattleManager.Instance.CurrentBattle;
                SoundMgr.Instance.StopAll();

                if (BattleManager.battleType == BattleType.Dungeon)
                {
                    battle.OnDestroy();
                    GameManager.Instance.BackToLogin();
                }
                else
                {
                    if (battle != null)
                    {
                        battle.OnDestroy();
                        BattleManager.Instance.CurrentBattle = null;
                        PresenterMgr.Instance.GetPresenter<MainPresent>("main").InitMainScene(false);
                    }
                }
            }
        }

        public void PreViewData(string[] param)
        {
        }
    }
}
