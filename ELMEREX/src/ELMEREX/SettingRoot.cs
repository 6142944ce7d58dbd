/*
 * A UIViewRoot holding two button objects and a toggle array, with no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
	public class SettingRoot:UIViewRoot
	{
		public GameObject SurrenderBt;
		public GameObject CloseBt;
        public Toggle[] Toggles;
	}
}
