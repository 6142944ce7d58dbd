/*
 * A guide popup whose button stays gray and unclickable for StayTime seconds before the normal
 * button appears. Start picks the first button to show and applies the stored anchors and position
 * to the RectTransform. Update runs the countdown in the label. OnClick is reached from the button
 * or from AutoNext; it destroys the popup and asks GuideManager.Instance for the next step.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class GuidePopWin : MonoBehaviour
    {
        [Tooltip("正常按钮和灰色按钮")]
        public GameObject NormalBt;
        [Tooltip("正常按钮和灰色按钮")]
        public GameObject GrayBt;
        [Tooltip("计时多少秒后按钮由灰变为可点击，配置为0表示一直可以点击")]
        public float StayTime;
        public Text label;
        /// <summary>
        /// Gates OnClick. It stays false until the countdown ends, or is set at once in Start when
        /// StayTime is 0.01 or less.
        /// </summary>
        private bool _interactable;
        [Tooltip("计时结束后，自动切到下一步引导")]
        public bool AutoNext;

        [Tooltip("锚点")]
        public Vector2 Max;
        [Tooltip("锚点")]
        public Vector2 Min;
        [Tooltip("基于锚点下的弹窗位置")]
        public Vector2 Position;

        void Start()
        {
            if (NormalBt != null)
            {
                NormalBt.SetActive(false);
                EventTriggerListener.Get(NormalBt).onClick = OnClick;
            }

            if (GrayBt != null)
            {
                GrayBt.SetActive(false);
            }


            if (StayTime > 0.01f)
            {
                // The label first shows the raw configured value, and Update then switches it to
                // whole seconds. A StayTime between 0.01 and 1 still starts gray and unlocks on
                // the first Update.
                label.text = StayTime + string.Empty;
                if (GrayBt != null)
                {
                    GrayBt.SetActive(true);
                }
            }
            else
            {
                _interactable = true;
                if (NormalBt != null)
                {
                    NormalBt.SetActive(true);
                }
            }

            var rect = transform as RectTransform;

            rect.anchorMax = Max;
            rect.anchorMin = Min;
            rect.anchoredPosition = Position;
        }



        [ContextMenu("拷贝坐标及锚点值")]
        void CopyAnchorValue()
        {
            var rect = transform as RectTransform;
            Max = rect.anchorMax;
            Min = rect.anchorMin;
            Position = rect.anchoredPosition;
        }

        void Update()
        {
            if (!_interactable)
            {
                // Counts down only to 1, holds there for one frame, then unlocks. With StayTime 3
                // the label reads 2 after the first frame, and the unlock comes about 2 seconds
                // in.
                if (StayTime > 1f)
                {
                    StayTime -= Time.deltaTime;
                    if (StayTime <= 1f)
                    {
                        StayTime = 1;
                    }
                    label.text = Mathf.FloorToInt(StayTime) + string.Empty;
                }
                else
                {
                    label.text = "1";
                    _interactable = true;
                    if (NormalBt != null)
                    {
                        NormalBt.SetActive(true);
                    }

                    if (GrayBt != null)
                    {
                        GrayBt.SetActive(false);
                    }

                    if (AutoNext == true)
                    {
                        OnClick(null);
                    }
                }
            }
        }

        public void OnClick(GameObject g)
        {
            if (!_interactable)
            {
                return;
            }
            Destroy(gameObject);
            GuideManager.Instance.Next();
        }
    }
}
