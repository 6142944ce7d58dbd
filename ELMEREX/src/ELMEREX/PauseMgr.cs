/* 
 * 游戏逻辑暂停/继续
 */


using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{

    public class PauseMgr
    {
        //单例
        private static PauseMgr _instance = null;
        /// <summary>
        /// Creates the shared instance on first access and returns that same object on every later
        /// access.
        /// </summary>
        public static PauseMgr Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new PauseMgr();
                return _instance;
            }
            
        }

        /// <summary>
        /// The objects told to pause and resume, in the order they were added; AddObj keeps each
        /// reference at most once.
        /// </summary>
        private List<IPauseObj> _allPauseObjs = new List<IPauseObj>();


        /// <summary>
        /// 添加需暂停对象
        /// </summary>
        public void AddObj(IPauseObj obj)
        {
            // Compares by reference, so adding an object that is already present leaves the list
            // unchanged.
            for(int i = 0; i < _allPauseObjs.Count; ++ i)
            {
                if (_allPauseObjs[i] == obj)
                {
                    return;
                }
            }
            _allPauseObjs.Add(obj);
        }

        /// <summary>
        /// 删除暂停对象
        /// </summary>
        /// <param name="obj"></param>
        public void RemoveObj(IPauseObj obj)
        {
            // Removes only the first match, and AddObj keeps at most one; a null or unregistered
            // object leaves the list unchanged.
            for (int i = 0; i < _allPauseObjs.Count; ++i)
            {
                if (_allPauseObjs[i] == obj)
                {
                    _allPauseObjs.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// 暂停游戏
        /// </summary>
        public void PauseGame()
        {
            // Off mobile platforms this does nothing: neither the time scale nor the listeners
            // change, and ResumeGame has the same guard.
            if (Application.isMobilePlatform)
            {
                // Time is frozen only when no GameTransition is running, but the listeners are
                // paused either way.
                if (!GameTransition.Instance.inTransition)
                {
                    Time.timeScale = 0;
                }
                for (int i = 0; i < _allPauseObjs.Count; ++i)
                {
                    _allPauseObjs[i].Pause();
                }
            }
        }

        /// <summary>
        /// 继续游戏
        /// </summary>
        public void ResumeGame()
        {
            if (Application.isMobilePlatform)
            {
                // Sets scale 1 when time was frozen, or when no transition is running; during a
                // transition with a non-zero scale, the scale is left as it is.
                if (Time.timeScale == 0 || !GameTransition.Instance.inTransition)
                {
                    Time.timeScale = 1;
                }
                for (int i = 0; i < _allPauseObjs.Count; ++i)
                {
                    _allPauseObjs[i].Resume();
                }
            }
        }


    }
}
