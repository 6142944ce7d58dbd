/*
 * Ties the "niudan" view to this background view: once Init has captured the NiuDanPresent,
 * opening this view opens "niudan" through that presenter and closing it closes "niudan" again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
	public class NiuDanBgView:BaseView
	{
		NiuDanPresent _present;

        public NiuDanBgView()
		{
        }

		public override bool Init(string name,Presenter pre,UIViewRoot root)
		{
			bool ret = base.Init(name,pre,root);
			this._present = pre as NiuDanPresent;
			InitOnce();
			return ret;
		}

        private void InitOnce()
		{
			this.ViewOpenEvent+=OnViewOpen;
			this.ViewCloseEvent+=OnViewClose;
		}

        void OnViewOpen(BaseView v)
		{
			Init();
			this._present.OpenView("niudan", false, null);
		}

        void OnViewClose(BaseView v)
		{
			this._present.CloseView("niudan");
		}

		void Init()
		{
			
		}
	}
}
