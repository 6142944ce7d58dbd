// Part of the stand-in for the Unity engine: ScrollRect (a drag passed to it moves the content and raises onValueChanged; nothing scrolls by itself).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Elastic, Clamped }
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // Taken with the content anchored at the view's top-left: (0, 1) is the start, (1, 0) the far end.
        public Vector2 normalizedPosition
        {
            get
            {
                RectTransform view = m_Viewport != null ? m_Viewport : transform as RectTransform;
                if (m_Content == null || view == null) return Vector2.zero;
                float hiddenW = m_Content.rect.width - view.rect.width;
                float hiddenH = m_Content.rect.height - view.rect.height;
                return new Vector2(hiddenW > 0 ? -m_Content.anchoredPosition.x / hiddenW : 0,
                                   hiddenH > 0 ? 1 - m_Content.anchoredPosition.y / hiddenH : 0);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            Vector2 d = eventData.delta;
            // Moves the content by the raw screen delta and raises onValueChanged at once; Unity
            // maps the pointer into viewport space, applies movementType (clamping or elastic
            // stretch, never read here) and raises onValueChanged from LateUpdate.
            m_Content.anchoredPosition += new Vector2(m_Horizontal ? d.x : 0, m_Vertical ? d.y : 0);
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }
    }
}
