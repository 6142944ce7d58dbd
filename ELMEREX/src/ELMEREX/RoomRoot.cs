/*
 * Holds the Inspector-assigned references for the room screen: chat input, two looping scroll
 * lists, and the selection, mask, pointer and rule-setting windows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class RoomRoot : UIViewRoot
    {
        public InputField ChatInput;
        public LoopScrollRect LSR;
        public LoopScrollRect FriendLSR;
        public GameObject SelectWin;
        public GameObject Mask;
        public RectTransform Pointer;
        public GameObject ItemSelectWin;
        public GameObject RuleSettingWin;
        public ItemChildren RuleSettingSelectWin;
    }
}
