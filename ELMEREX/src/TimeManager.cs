/*
 * Keeps named timers and an estimate of server time. UpdateServerTime sets the server timestamp
 * and, on its first call, the offset between local Unix time and server time. Update then adds one
 * to the timestamp for each whole second of real time, advances every timer by the frame delta and
 * drops timers whose AllFinish is true. Pause makes UpdateServerTime ignore calls until the next
 * Update ends, and the application pause and resume hooks pass the time spent in the background to
 * every timer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class TimeManager
{
    private List<TimerItem> _list;
    private TimerItem _tempTick;
    private int _serverTimeStamp;
    //用于客户端，服务端时间戳同步
    private float _tempTimeDelta;
    private float ApplicationPauseTime = -1;
    private bool _serverFlag;

    //存储时间同步信息
    private float _realtime;
    public long deltaTimestamp;

    private bool Paused = false;

    public TimeManager()
    {
        _list = new List<TimerItem>();
        _serverTimeStamp = 0;
    }

    private static TimeManager _instance;
    public static TimeManager Instance { get { return _instance ?? (_instance = new TimeManager()); } }

    public int ServerTimeStamp { get { return _serverTimeStamp; } }

    /// <summary>
    /// 将时间戳转换成时间
    /// </summary>
    /// <param name="timestamp"></param>
    /// <returns></returns>
    public DateTime GetDateTime(int timestamp)
    {
        // Appending seven zeros multiplies the seconds by ten million to get ticks, e.g. 5 becomes
        // 50000000 ticks, five seconds after the local-time epoch.
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        long t = long.Parse(timestamp + "0000000");
        TimeSpan toNow = new TimeSpan(t);
        return startTime.Add(toNow);
    }

    /// <summary>
    /// 获取系统时间，时间戳格式
    /// </summary>
    public long GetCurrentTimeUnix()
    {
        TimeSpan cha = (DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)));
        // The cast drops the fractional second.
        long t = (long)cha.TotalSeconds;
        return t;
    }


    public void Pause()
    {
        Paused = true;
    }

    public void Resume()
    {

    }

    public void UpdateServerTime(int stime, float real)
    {
        if (Paused)return;
        // A zero stamp means no sync has happened yet; later calls accept only newer stamps, so an
        // older or repeated one leaves the clock unchanged.
        if (_serverTimeStamp == 0)
        {
            _serverFlag = true;
            deltaTimestamp = GetCurrentTimeUnix() - stime;
        }
        else
            if (_serverTimeStamp >= stime)
        {
            return;
        }
        _serverTimeStamp = stime;
        // Resets the sub-second remainder and the real-time base that Update measures from.
        _tempTimeDelta = 0;
        _realtime = real;
    }



    public TimerItem QueryTimer(string name)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            _tempTick = _list[i];
            if (_tempTick.Name == name)
            {
                return _list[i];
            }
        }
        return null;
    }

    public TimerItem GetTimer(string name)
    {
        // Get-or-create: a name maps to one timer as long as timers are added only here.
        _tempTick = QueryTimer(name);
        if (_tempTick == null)
        {
            _tempTick = new TimerItem(name);
            _list.Add(_tempTick);
        }
        return _tempTick;
    }

    public void RemoveTimer(string name)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].Name == name)
            {
                _list[i].Dispose();
                _list.RemoveAt(i);
                break;
            }
        }
    }

    public void SafeRemoveTimer(string name)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].Name == name)
            {
                // The timer stays listed; Update removes it only once AllFinish reports true.
                _list[i].SafeRemove();
                break;
            }
        }
    }

    public void SafeRemoveAll()
    {
        for (int i = 0; i < _list.Count; i++)
        {
            _list[i].SafeRemove();
        }
    }

    public void Update(float delta, float real)
    {
        if (_serverFlag)
        {
            float delt = real - _realtime;
            _tempTimeDelta += (delt);
            _realtime = real;
            // Ticks whole seconds and keeps the remainder, e.g. 0.7 carried plus 0.5 elapsed gives
            // 1.2, so the stamp rises by one and 0.2 is kept; exactly 1.0 waits for the next
            // frame.
            while (_tempTimeDelta > 1)
            {
                _tempTimeDelta--;
                _serverTimeStamp++;
            }
        }

        for (int i = 0; i < _list.Count; i++)
        {
            _list[i].Update(delta);
        }
        // Runs after all updates, so a timer that finishes this frame is removed in the same
        // frame; i stays put on removal.
        for (int i = 0; i < _list.Count;)
        {
            if (_list[i].AllFinish())
            {
                _list.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
        if (Paused)
        {
            Paused = false;
        }
    }


    public void OnApplicationPause()
    {
        ApplicationPauseTime = UnityEngine.Time.realtimeSinceStartup;
    }

    public void OnApplicationResume()
    {
        float resumeTime = UnityEngine.Time.realtimeSinceStartup;
        // If OnApplicationPause never ran, the start value -1 makes this the whole time since
        // startup plus one second.
        float totleTime = resumeTime - ApplicationPauseTime; //应用后台的时间
        for (int i = 0; i < _list.Count; i++)
        {
            _list[i].OnApplicationResume(totleTime);
        }
    }

    //日期时间相差天数
    public List<int> DateDiff(int timestamp1,int timestamp2)
    {
        DateTime time1 = GetDateTime(timestamp1);
        DateTime time2 = GetDateTime(timestamp2);
        var dateDiff = new List<int>();

        TimeSpan ts1 = new TimeSpan(time1.Ticks);
        TimeSpan ts2 = new TimeSpan(time2.Ticks);
        // Duration makes the order of the arguments irrelevant, e.g. stamps 90061 seconds apart
        // give [1, 1, 1, 1].
        TimeSpan ts = ts1.Subtract(ts2).Duration();
        dateDiff.Add(ts.Days);
        dateDiff.Add(ts.Hours);
        dateDiff.Add(ts.Minutes);
        dateDiff.Add(ts.Seconds);
        return dateDiff;
    }


    public static long GetTimeStamp(DateTime time)
    {
        return ConvertDateTimeToInt(time);
    }


    ///将c# DateTime时间格式转换为Unix时间戳格式
    ///<param name="time">时间</param>
    /// <returns>long</returns>
    public static long ConvertDateTimeToInt(DateTime time)
    {
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 当地时区
        // The cast truncates toward zero.
        long timeStamp = (long)(time - startTime).TotalSeconds; // 相差秒数
        return timeStamp;
    }

    /// <summary>
    /// 非DateTime格式 The Time must look like 13.03.2017 00:00:01
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static long ConvertDateTimeToInt(string time)
    {
        // The day-first format is read the same way whatever the current culture is.
        DateTime t = DateTime.ParseExact(time, "d.M.yyyy H:mm:ss", CultureInfo.InvariantCulture);
        return ConvertDateTimeToInt(t);
    }

    public static TimeSpan SecondsToTimeSpan(int sec)
    {
        // Seconds above 59 are normalised, e.g. 125 gives 2 minutes 5 seconds.
        return new TimeSpan(0, 0, 0, sec, 0);
    }
}
