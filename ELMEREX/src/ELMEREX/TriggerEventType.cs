/*
 * Event ids that TriggerMgr.TryTriggerByEvent matches against each trigger's configured event_type
 * list.
 */
using fastJSON;
using protobuf;

namespace ELMEREX
{
    public class TriggerEventType
    {
        public static int GetPropItem = 1;
        public static int TripleItem = 2;
        public static int RotateConfirm = 3;
        public static int Attack = 4;
        public static int uiEvent = 5;

    }
}
