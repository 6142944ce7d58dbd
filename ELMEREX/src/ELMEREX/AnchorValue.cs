using UnityEngine;

namespace ELMEREX
{
    /// <summary>
    /// 锚点修改接口
    /// </summary>
    public class AnchorValue : MonoBehaviour
    {
        /// <summary>
        /// 锚点的最大值
        /// </summary>
        public Vector2 Max;
        /// <summary>
        /// 锚点的最小值
        /// </summary>
        public Vector2 Min;

        //记录修改的对象
        RectTransform _rt;

        /// <summary>
        /// 一键显示当前接口绑定对象的值
        /// </summary>
        [ContextMenu("更新锚点")]
        public void Show()
        {
            // Editor helper that copies the current anchors into the fields. It throws if there is
            // no RectTransform.
            _rt = GetComponent<RectTransform>();

            Max = _rt.anchorMax;
            Min = _rt.anchorMin;
        }
    }
}
