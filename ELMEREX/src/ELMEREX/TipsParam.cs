/*
 * Carries the options for one tip request: text keys and format arguments, display type and float
 * direction, button keys and colours, and callbacks that receive a button index and an optional
 * payload.
 */
using System;
using UnityEngine;

namespace ELMEREX
{
    public class TipsParam
    {
        public string TitleKey;

        public bool DirectShow;
        public string Key;

        public string LeftBtnKey;

        public string RightBtnKey;
        public TipsType Type = TipsType.Default;
        public FloatTextDir Direction = FloatTextDir.Up;

        public ButtonColor LeftBtColor;

        public ButtonColor RightBtColor;
        public object[] Formats;
        public Action<int> OnClickAction;
        public object Params;
        public Action<int, object> OnClickAction_1;
    }
}
