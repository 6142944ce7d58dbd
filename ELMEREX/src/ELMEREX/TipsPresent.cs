/*
 * Each method replaces Param with a new tip key, type or format arguments and then opens the
 * "tips" view, so Param always holds whatever the latest call set.
 */
using UnityEngine;

namespace ELMEREX
{
    public class TipsPresent : Presenter
    {
        public TipsParam Param;

        public override bool Open()
        {
            return true;
        }

        public void RegisterNetEvent()
        {
            // NetNotReachableEvent receives the network event only after this registration has
            // run.
            GameEventManager.registerIn(GameEventManager.NetNotReachable, this, "NetNotReachableEvent");
        }

        public void NetNotReachableEvent()
        {
            // Opens the network tip only when no tip is showing, so the Param of a tip already on
            // screen is not replaced.
            if (!PresenterMgr.Instance.IsViewOpened("tips"))
            {
                Param = new TipsParam()
                {
                    Key = "key3",
                };
                OpenView("tips");
            }
        }

        /// <summary>
        /// 根据key在"key"表中显示提示
        /// </summary>
        public void ShowFloatTipWithKey(string key)
        {
            Param = new TipsParam()
            {
                Key = key,
            };
            OpenView("tips");
        }

        /// <summary>
        /// 根据key显示提示，生成可配置的客户端提示
        /// </summary>
        public void ShowTip(string key, TipsType type = TipsType.Default)
        {
            Param = new TipsParam()
            {
                Key = key,
                Type = type
            };
            OpenView("tips");
        }

        public void ShowTip(TipsParam param)
        {
            Param = param;
            OpenView("tips");
        }

        /// <summary>
        /// 根据key在"key"表中显示提示
        /// </summary>
        public void ShowFloatTipWithKey(string key, params object[] par)
        {
            Param = new TipsParam()
            {
                Key = key,
                Formats = par
            };
            OpenView("tips");
        }

        public void CloseFloatTip()
        {
            CloseView("tips");
        }
    }
}
