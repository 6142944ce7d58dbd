/*
 * Holds the loading view's progress slider and two text labels, and adds no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

namespace ELMEREX
{
    public class LoadingRoot : UIViewRoot
    {
        public Slider Progress;
        public Text Indication;
        public Text Percent;
        protected override void Awake()
        {
            base.Awake();
        }
    }
}
