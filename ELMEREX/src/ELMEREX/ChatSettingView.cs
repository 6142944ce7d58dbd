/*
 * Keeps a row of toggles in step with the player's chat permission type. Opening the view
 * registers listeners for the GetChatConf and SetChatConf messages and calls the presenter's
 * GetAllBanUser. A reply redraws the toggles while _refreshing is raised, and a toggle the user
 * switches on sends SetChatConf through the presenter. Closing removes both listeners, so replies
 * redraw the toggles only while the view is open.
 */
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    /// <summary>
    /// Who may chat with the player: one toggle per pbChatConf.type, in the order of Toggles
    /// (type = toggle index). The current setting comes from C2S_GetChatConf.
    /// </summary>
    public class ChatSettingView : BaseView
    {
        private FriendPresent _present;
        private Toggle[] _toggles;
        /// <summary>
        /// True only while OnChatConf sets isOn, so the onValueChanged callbacks that this fires do
        /// not send the setting back to the server.
        /// </summary>
        private bool _refreshing;

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool b = base.Init(name, pre, root);
            _present = pre as FriendPresent;
            InitOnce();
            return b;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            RigisterButtonObjectEvent(root.GetGO("BackBtn"), ClickBackBtn);
            _toggles = root.GetGO("Toggles").GetComponentsInChildren<Toggle>(true);
            for (int i = 0; i < _toggles.Length; i++)
            {
                // Copied into a local so each lambda keeps its own index; the shared loop variable
                // would read as Length in every callback.
                int type = i;
                _toggles[i].onValueChanged.AddListener(on => OnToggle(type, on));
            }
        }

        void OnViewOpen(BaseView v)
        {
            MessageCenter.AddMsgListener("GetChatConf", OnChatConf);
            MessageCenter.AddMsgListener("SetChatConf", OnChatConf);
            _present.GetAllBanUser();
        }

        void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("GetChatConf", OnChatConf);
            MessageCenter.RemoveMsgListener("SetChatConf", OnChatConf);
        }

        private void ClickBackBtn(GameObject go)
        {
            if (_present._listToChat)
            {
                _present.OpenView("chatlist");
            }
            Close();
        }

        private void OnToggle(int type, bool on)
        {
            // Calls with on false are ignored, so a change sends only the newly selected type.
            if (on && !_refreshing)
            {
                _present.SetChatConf(type);
            }
        }

        private void OnChatConf(KeyValuesUpdate kvu)
        {
            pbChatConf conf = kvu.Values as pbChatConf;
            if (conf == null)
            {
                return;
            }
            // A missing type reads as 0 and selects the first toggle; a type past the last toggle
            // leaves every toggle off.
            int type = conf.type.GetValueOrDefault();
            _refreshing = true;
            for (int i = 0; i < _toggles.Length; i++)
            {
                _toggles[i].isOn = i == type;
            }
            _refreshing = false;
        }
    }
}
