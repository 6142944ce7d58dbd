/*
 * Fires once for each real-time interval that passes after Init, using Unity's
 * realtimeSinceStartup, with an optional cap on the number of firings. Init sets the start time,
 * so it must run before Check.
 */
namespace ELMEREX
{
    using UnityEngine;

    public class ConditionRealtime : ICondition
    {
        private int _times;
        private float _startTime;
        private int _currTimes;
        private float _interval = 1f;

        public ConditionRealtime()
        {
        }

        public bool Check()
        {
            // A _times of 0 means there is no cap.
            if ((_times > 0) && (_currTimes >= _times))
            {
                return false;
            }
            float realtimeSinceStartup = UnityEngine.Time.realtimeSinceStartup;
            // Each firing moves the deadline by one interval; with start 10 and interval 2, the
            // firings come at 12, 14 and so on. A late call fires only once, so missed intervals
            // fire on later calls.
            if (realtimeSinceStartup >= (_startTime + ((_currTimes + 1) * _interval)))
            {
                _currTimes++;
                return true;
            }
            return false;
        }

        public void Init(string[] param)
        {
            if ((param != null) && (param.Length >= 1))
            {
                _interval = float.Parse(param[0]);
                if (param.Length > 1)
                {
                    _times = int.Parse(param[1]);
                }
            }
            // Calling Init again restarts both the clock and the count.
            _startTime = UnityEngine.Time.realtimeSinceStartup;
            _currTimes = 0;
        }
    }
}
