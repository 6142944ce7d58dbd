/*
 * Keeps a named list of timed callbacks and fires them from a per-frame Update. Each entry
 * measures its own start time against Time.realtimeSinceStartup, fires once per elapsed interval,
 * and is dropped from the list when its repeat count runs out or it is marked finished.
 * OnApplicationResume shifts the start time of entries that should not count suspended time.
 * SafeRemove and RemoveCallBack only mark entries, and the next Update removes them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ELMEREX;

public class TimerItem
{
    string _name;
    private List<CallItem> _list;
    private CallItem _tempItem;
    /// <summary>
    /// One registered callback. A times value above 0 is a remaining repeat count, while 0 or less
    /// never finishes by count and repeats until it is finished by hand.
    /// </summary>
    private class CallItem
    {
        float _interval;
        int _times;
        System.Action<object> _callback;
        string _module;
        string _func;
        object _param;
        float _remainTime;
        bool _isFinish;
        float _startRealTime;
        bool _realTimeDrive = true;
        public CallItem(float interval, int times, System.Action<object> callback, object param, bool realtime)
        {
            _interval = interval;
            _times = times;
            _callback = callback;
            _param = param;
            _remainTime = interval;
            _startRealTime = Time.realtimeSinceStartup;
            _realTimeDrive = realtime;
        }

        public System.Action<object> CallBack
        {
            get
            {
                return _callback;
            }
        }

        public string Module
        {
            get
            {
                return _module;
            }
        }

        public string Func
        {
            get
            {
                return _func;
            }
        }

        public bool isFinish
        {
            // Besides marking the entry done, this drops the delegate, so RemoveCallBack no longer
            // matches it and no later call can reach it.
            set
            {
                _isFinish = value;
                _callback = null;
            }
        }

        void InvokeCallBack()
        {
            if (_callback != null)
            {
                _callback(_param);
            }
        }

        public void OnApplicationResume(float realdelta)
        {
            // Entries driven by real time let suspended time count toward their interval; the
            // others move their start forward by the suspended span, so the pause is not counted.
            if (_realTimeDrive)
            {
                return;
            }
            _startRealTime += realdelta;
        }
        public bool Update(float delta)
        {
            if (_isFinish)
            {
                return true;
            }
            float m_elapsedTime = Time.realtimeSinceStartup - _startRealTime;
            if (_interval <= 0.0f)
            {
                InvokeCallBack();
                if (_times > 0)
                {
                    _times--;
                    if (_times <= 0)
                    {
                        _isFinish = true;
                    }
                }
                return _isFinish;
            }

            // Catches up on every whole interval passed since the last call: with interval 1 and
            // 2.5 s elapsed, the callback runs twice, the start time advances by 2, and 0.5 s
            // carries over.
            while (m_elapsedTime >= _interval)
            {
                m_elapsedTime -= _interval;
                _startRealTime += _interval;
                // Once the count reaches zero inside this loop, the remaining intervals are still
                // consumed but no longer invoke the callback.
                if (!_isFinish)
                    InvokeCallBack();
                //处理执行次数
                if (_times > 0)
                {
                    _times--;
                    if (_times <= 0)
                    {
                        _isFinish = true;
                    }
                }
            }
            return _isFinish;
        }

        public void finish()
        {
            _isFinish = true;
        }
    }

    public TimerItem(string name)
    {
        _list = new List<CallItem>();
        _name = name;
    }

    public string Name
    {
        get
        {
            return _name;
        }
    }

    public void Update(float delta)
    {
        int i = 0;
        // The index only advances when the entry stays, so removing at i lets the next entry slide
        // into slot i without being skipped.
        while (i < _list.Count)
        {
            _tempItem = _list[i];
            if (_tempItem.Update(delta))
            {
                _list.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
    }

    public bool AllFinish()
    {
        // Finished entries stay in the list until the next Update removes them, so this turns true
        // only after that pass.
        if(_list.Count <= 0)
        {
            return true;
        }
        return false;
    }

    public void OnApplicationResume(float timeDelta)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            _tempItem = _list[i];
            _tempItem.OnApplicationResume(timeDelta);
        }
    }

    public void SafeRemove()
    {
        for (int i = 0; i < _list.Count; i++)
        {
            _list[i].isFinish = true;
        }
    }

    public void Dispose()
    {
        _list.Clear();
    }

    public void RegistCallBack(float interval, int times, System.Action<object> callback, object param = null, bool realtime = true)
    {
        // Non-positive intervals are ignored, so no entry is added with a zero or negative
        // interval.
        if (interval <= 0)
        {
            return;
        }
        _list.Add(new CallItem(interval, times, callback, param, realtime));
    }

    public void RemoveCallBack(System.Action<object> callback)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            _tempItem = _list[i];
            if (_tempItem.CallBack != null)
            {
                if (_tempItem.CallBack == callback)
                {
                    _tempItem.finish();
                }
            }
        }
    }
}
