/*
 * Runs the network heartbeat from UpdateLogic. While enabled, it sends a HeartBeat message every
 * 10 seconds. If GetHeartBeat has not reset _currTime for more than 25 seconds, it calls
 * Reconnect, which turns the heartbeat off and fires HeartBeatTimeOut. Setting EnableHeartBeat
 * either way resets both timers, so StartHeartBeat begins a fresh count. It also sends the StartUp
 * message and stores a StartUp key in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using protobuf;
using TinyNet;

namespace ELMEREX
{
    public class SystemPresent : Presenter
    {
        private float HeartBeatFrequency = 10;

        private float MaxBeatTime = 25;

        private float ReconnectInterval = 15;

        public bool EnableHeartBeat
        {
            get
            {
                return _enable;
            }
            set
            {
                _enable = value;
                _currTime = _sendTime = 0;
            }
        }

        private bool _enable = false;

        public float _currTime = 0;

        private float _sendTime = 0;

        private bool Reconnecting;

        private float _reconnectTime = 0;

        public SystemModel _model;

        public override void Init(string name, List<string> views, IModel mod, string viewname = "")
        {
            // The cast runs before base.Init, so a model that is not a SystemModel throws
            // InvalidCastException here.
            _model = (SystemModel)mod;
            base.Init(name, views, mod, viewname);
        }

        public void GetHeartBeat()
        {
            _currTime = 0;
        }

        public override void UpdateLogic(float deltaTime)
        {
            if(EnableHeartBeat)
            {
                // The timeout is checked before the frame time is added. With no replies, sends
                // happen at about 10 and 20 seconds, and Reconnect runs on the first frame after
                // _currTime passes 25.
                if (_currTime > MaxBeatTime)
                {
                    Reconnect();
                    return;
                }

                _currTime += deltaTime;
                _sendTime += deltaTime;
                if (_sendTime > HeartBeatFrequency)
                {
                    model.SendNetMsg(SystemModel.HeartBeat);
                    _sendTime = 0;
                }
            }

            if (Reconnecting)
            {
                _reconnectTime += deltaTime;

                // While reconnecting, this timer wraps every 15 seconds instead of growing without
                // limit.
                if (_reconnectTime > ReconnectInterval)
                {
                    _reconnectTime -= ReconnectInterval;
                }
            }
        }

        public void Reconnect()
        {
            // A timeout that arrives during an ongoing reconnect is ignored.
            if (Reconnecting) return;
            EnableHeartBeat = false;
            _reconnectTime = 0;
            GameEventManager.fireIn(GameEventManager.HeartBeatTimeOut, null);
        }

        public void Reconnected()
        {
        }

        public override bool Open()
        {
            // The handler is passed as a string matching the name of the NetWorkDisConnected
            // method below.
            GameEventManager.registerIn(GameEventManager.NetWorkDisConnected, this, "NetWorkDisConnected");
            return true;
        }

        public void NetWorkDisConnected()
        {
            EnableHeartBeat = false;
        }

        public void StartHeartBeat()
        {
            EnableHeartBeat = true;
        }
        public void NetWorkConnected(ClientType ctype)
        {
            if (ctype == ClientType.ClientTypeLongConn)
            {
                model.SendNetMsg(SystemModel.StartUp);
                PlayerPrefs.SetInt("StartUp", 1);
            }
        }

        public void SendActiveMsg()
        {
            // StartUp is sent here only when no StartUp key has been stored yet, whereas
            // NetWorkConnected sends it on every long connection.
            if (!PlayerPrefs.HasKey("StartUp"))
            {
                model.SendNetMsg(SystemModel.StartUp);
                PlayerPrefs.SetInt("StartUp", 1);
            }
        }

        public void ShowSystemMsg(string msg)
        {
        }
    }

}
