/*
 * Copies the display field onto the attached camera's targetDisplay when the component is enabled,
 * including in edit mode, and again from a context menu command.
 */
using UnityEngine;

namespace ELMEREX
{
    [RequireComponent(typeof(Camera))]
    [ExecuteInEditMode]
    public class SetCameraTargetDisplay : MonoBehaviour
    {

        public int display = 1;
        void OnEnable()
        {
            Camera myCamera = this.GetComponent<Camera>();
            myCamera.targetDisplay = display;
        }

        [ContextMenu("执行")]
        private void Excute()
        {
            Camera myCamera = this.GetComponent<Camera>();
            myCamera.targetDisplay = display;
        }
    }
}
