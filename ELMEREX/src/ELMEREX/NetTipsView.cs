/*
 * Modal tip view that shows either a loading panel or a message panel. SetTipsMode stores the
 * mode, text, content flag and callback, and applies them at once if the view is already open;
 * otherwise Init applies them on the next open. The confirm button closes the view and then runs
 * the stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{   
    public class NetTipsView : BaseView
    {
        private Presenter _present;
        private NetTipsRoot _root;
        private string _key;
        private bool _treatAsContent;
        private NetTipsMode _mode;
        private Action _callback;

        public NetTipsView()
        {
        }

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            var b = base.Init(name, pre, root);
            _present = pre;
            _root = root as NetTipsRoot;
            InitOnce();
            return b;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;

            EventTriggerListener.Get(_root.Button).onClick += OnConfirm;
        }

        void OnConfirm(GameObject g)
        {
            Close();
            // The callback is copied and cleared before it runs, so it fires once, and a new
            // callback set from inside it is kept.
            var cb = _callback;
            if(cb != null)
            {
                _callback = null;
                cb();
            }
        }

        void OnViewOpen(BaseView v)
        {
            Init();
        }

        /// <summary>
        /// 设置提示文本
        /// </summary>
        /// <param name="key">文本key</param>
        public void SetTipsMode(NetTipsMode mode, string key = "", bool treatAsContent = false, Action cb = null)
        {
            _treatAsContent = treatAsContent;
            _mode = mode;
            _callback = cb;
            if (_mode == NetTipsMode.STR_XML)
            {
                // Only STR_XML mode stores a key. Other modes leave _key as it is, and since Init
                // clears it after use, the content text then normally stays unchanged.
                _key = key;
            }

            if (IsOpen)
            {
                Init();
            }
        }

        void OnViewClose(BaseView v)
        {
        }

        void Init()
        {
            if(_mode == NetTipsMode.Loading)
            {
                _root.Win1.SetActive(false);
                _root.Win2.SetActive(true);
            }
            else
            {
                _root.Win1.SetActive(true);
                _root.Win2.SetActive(false);
            }
            if (!string.IsNullOrEmpty(_key))
            {
                // With the flag set, the key is shown as literal text; otherwise it is passed
                // through SetText as a text key.
                if (_treatAsContent)
                {
                    _root.Content.text = _key;
                }
                else
                {
                    _root.Content.SetText(_key);
                }

                // Clearing the key means a later reopen without a new SetTipsMode keeps the
                // current text.
                _key = null;
            }
        }
    }
}
