/*
 * Holds the finish view's references: quit and fight buttons, effects, an aligner and the
 * MaidenTips popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ELMEREX
{
    public class FinishRoot : UIViewRoot
    {
        public GameObject QuitBt;
        public GameObject FihgtBt;
        public UIEffect[] Eff;
        public ObjectAlign Align;
        public MaidenTips Miss;
        protected override void Start()
        {
            base.Start();
        }
    }
}
