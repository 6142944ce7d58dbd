/*
 * Holds references for a tips view's windows, texts, masks and dialog buttons. CloseFloatTip uses
 * them to close the matching TipsView.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class TipsRoot : UIViewRoot
    {
        public GameObject Confirm;
        public GameObject Window1;
        public GameObject Window2;
        public Text Content;
        public Text FloatText;

        public Text DialogText;
        public Text Title;

        public Image Mask1;
        public Image Mask2;

        public GameObject DialogConfirmBt1;
        public GameObject DialogConfirmBt2;
        public GameObject DialogCancelBt;
        public Text DialogConfirmBtText2;
        public Text DialogCancelBtText;

        TipsView tv;

        protected override void Start()
        {
            base.Start();
        }

        public void CloseFloatTip()
        {
            if(tv==null)
            {
                // Looked up once from the "tips" presenter and cached for later calls.
                tv = (TipsView)PresenterMgr.Instance.GetPresenter("tips").GetView("tips");
            }
            // The view stays open while Window2 is shown in the hierarchy.
            if(!Window2.activeInHierarchy)
            {
                tv.Close();
            }
        }
    }
}
