/*
 * Holds the guide view's mask objects and two text labels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ELMEREX
{
    public class GuideRoot : UIViewRoot
    {
        public GameObject[] Mask;
        public Text Content;
        public Text Tips;
    }
}
