/*
 * Presenter for the pop-up menu: it holds display flags, a render texture made on first use and a
 * blurred background. It refreshes the popmenu view when automatic gold updates are unblocked.
 */
using System;
using UnityEngine;

namespace ELMEREX
{
    public class PopMenuPresent : Presenter
    {
        public bool _bluring;
        private bool _show = true;
        private bool _blockAutoGoldUpdate;
        public int lastLv;
        private RenderTexture renderTex;

        public bool BlockAutoGoldUpdate
        {
            get
            {
                return _blockAutoGoldUpdate;
            }
            set
            {
                _blockAutoGoldUpdate = value;
                // Only unblocking refreshes the view, so it shows the current user info again.
                if (!_blockAutoGoldUpdate)
                {   //解除屏蔽时 刷新一下ui
                    BaseView pv = GetView("popmenu");
                    if(pv != null)
                    {
                        (pv as PopMenuView).UserInfoChange();
                    }
                }
            }
        }

        public bool Show
        {
            get
            {
                return _show;
            }
            set
            {
                _show = value;
            }
        }

        public RenderTexture RenderTex
        {
            get
            {
                if (renderTex == null)
                {
                    // 256 by 256 with a 24-bit depth buffer, created on first access and then
                    // kept.
                    renderTex = new RenderTexture(256, 256, 24);
                }
                return renderTex;
            }
        }

        /// <summary>
        /// _bluring stays true until the blur result arrives; the texture is then stored in
        /// GaussTexture before the optional callback runs.
        /// </summary>
        public void SetBlurBg(Action callBack=null)
        {
            _bluring = true;
            GaussianBlurTexture.GetGaussianBlur((tex) =>
            {
                _bluring = false;
                GaussTexture = tex;
                if(callBack != null)
                {
                    callBack();
                }
            }, true);
        }

        public override bool Open()
        {
            return true;
        }
    }
}
