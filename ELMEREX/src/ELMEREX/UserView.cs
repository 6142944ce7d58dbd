/*
 * Provides a view that only keeps its presenter and hooks the open and close events. On open it
 * calls an Init with an empty body, and the close handler is empty, so the view shows its layout
 * without binding any data.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ELMEREX
{
    public class UserView : BaseView
    {
        Presenter _present;

        public UserView()
        {
            
        }

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool res = base.Init(name, pre, root);
            _present = pre;
            InitOnce();
            return res;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
        }

        void OnViewOpen(BaseView v)
        {
            Init();
        }

        void OnViewClose(BaseView v)
        {

        }

        void Init()
        {

        }
    }
}
