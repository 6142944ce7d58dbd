/*
 * Detects a dead connection by heartbeat. Update sends an empty packet on the heartbeat protocol
 * every SendFrequency seconds and counts the time since the last heartbeat arrived. GetHeartBeat
 * is registered as the handler for that protocol and resets the count. Once the count exceeds
 * Timeout, the manager disables itself and calls the timeout callback once.
 */
using System;

namespace TinyNet
{
    public class HeartbeatMgr
    {
        private float _sendFrequency = 10;
        private float _timeoutMax = 35;//35秒没有收到心跳广播后确认为掉线
        
        private short _protocolID;
        private bool _enable;
        private float _currTime;
        private float _sendTime;
        private Action TimeOutCallback;//和protocolManager主线程一个线程ON的所以不要锁了
        private NetClient _client;

        public HeartbeatMgr(short protocol, NetClient client = null,Action callback = null)
        {
            _protocolID = protocol;
            TimeOutCallback = callback;
            _client = client;
            NetMessageManager.registMessage(protocol, "GetHeartBeat", this);
        }

        public float SendFrequency
        {
            set
            {
                _sendFrequency = value;
            }
        }
        public float Timeout
        {
            set
            {
                _timeoutMax = value;
            }
        }
        public bool Enable
        {
            get
            {
                return _enable;
            }
            set
            {
                _enable = value;
                // Turning the heartbeat on or off restarts both timers, so an earlier silence is
                // not carried over.
                Reset();
            }
        }

        public void GetHeartBeat(System.Object obj)
        {
            _currTime = 0;
        }

        private void Reset()
        {
            _currTime = 0;
            _sendTime = 0;
        }

        private void SendHeart()
        {
            _client.BeginSend(_protocolID, PackageType.RC4);
            _client.EndSend(false);
        }

        public void Update(float delta)
        {

            if (_enable)
            {
                // The check runs before delta is added, so a timeout is reported on the Update
                // after the count first passes the limit.
                if (_currTime > _timeoutMax)
                {
                    _enable = false;
                    if (TimeOutCallback != null)
                    {
                        TimeOutCallback();
                    }
                    return;
                }
                _currTime += delta;

                _sendTime += delta;
                // The comparison is strictly greater: with a 10 s frequency and 0.5 s frames, a
                // heartbeat goes out when the count reaches 10.5, and resetting to 0 drops the
                // extra half second.
                if (_sendTime > _sendFrequency)
                {
                    SendHeart();
                    _sendTime = 0;
                }
            }
        }
    }

}
