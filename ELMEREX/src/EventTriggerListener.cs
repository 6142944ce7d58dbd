/*
 * Routes Unity EventSystem pointer, selection and drag events on a UI object to assignable
 * callbacks that receive the object itself. When the object sits inside a ScrollRect or
 * LoopScrollRect, drag events are forwarded to those so dragging over the element still scrolls
 * the list, and a click that ends a drag is dropped. Get is the entry point: it attaches or reuses
 * the component and rebinds the parent scroll views on each call.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventTriggerListener : EventTrigger
{
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegate onSelect;
    public VoidDelegate onUpdateSelect;
    public VoidDelegate onBeginDrag;
    public VectorDelegate onDrag;
    public VoidDelegate onEndDrag;
    public VoidDelegate onDrop;
    /// <summary>
    /// Set when Get finds either scroll view; later calls never clear it.
    /// </summary>
    bool _inScrollRect;
    ScrollRect sr;
    LoopScrollRect lsr;
    static public EventTriggerListener Get(GameObject go, bool sendDragMsgUpward = false)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        // Looked up on every Get so a reused listener picks up its current parents;
        // GetComponentInParent also checks the object itself.
        listener.sr = go.GetComponentInParent<ScrollRect>();
        if (listener.sr != null)
        {
            listener._inScrollRect = true;
        }
        listener.lsr = go.GetComponentInParent<LoopScrollRect>();
        if (listener.lsr != null)
        {
            listener._inScrollRect = true;
        }
        return listener;
    }
    public override void OnPointerClick(PointerEventData eventData)
	{

        if (onClick != null)
        {
            // In a scroll view, a drag that ends on the object can still produce a click;
            // eventData.dragging filters that out.
            if (_inScrollRect && eventData.dragging)
            {
                return;
            }
            onClick(gameObject);
        }
	}
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown(gameObject);
        }
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null)
        {
            onEnter(gameObject);
        }
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null)
        {
            onExit(gameObject);
        }
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(gameObject);
        }
    }
    public override void OnSelect(BaseEventData eventBaseData)
    {
        if (onSelect != null)
        {
            onSelect(gameObject);
        }
    }
    public override void OnUpdateSelected(BaseEventData eventBaseData)
    {
        if (onUpdateSelect != null)
        {
            onUpdateSelect(gameObject);
        }
    }
    public override void OnBeginDrag(PointerEventData eventData)
    {
        // This EventTrigger receives the drag events itself, so forwarding them is what keeps the
        // parent scroll view moving.
        if (sr != null)
        {
            sr.OnBeginDrag(eventData);
        }
        if (lsr != null)
        {
            lsr.OnBeginDrag(eventData);
        }
        if (onBeginDrag != null)
        {
            onBeginDrag(gameObject);
        }
    }
    public override void OnDrag(PointerEventData eventData)
    {
        if (sr != null)
        {
            sr.OnDrag(eventData);
        }
        if (lsr != null)
        {
            lsr.OnDrag(eventData);
        }
        if (onDrag != null)
        {
            // Clearing eligibleForClick stops the EventSystem from sending a click on release;
            // this happens only when an onDrag callback is set.
            eventData.eligibleForClick = false;
            onDrag(gameObject, eventData.delta);
        }
    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        if (sr != null)
        {
            sr.OnEndDrag(eventData);
        }
        if (lsr != null)
        {
            lsr.OnEndDrag(eventData);
        }
        if (onEndDrag != null)
        {
            onEndDrag(gameObject);
        }
    }

    /// <summary> 
    /// 委托声明 
    /// </summary> 
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool isValue);
    public delegate void FloatDelegate(GameObject go, float fValue);
    public delegate void StringDelegate(GameObject go, string strValue);
    public delegate void IntDelegate(GameObject go, int iIndex);
    /// <summary>
    /// Used by onDrag, which passes the pointer movement since the previous drag event.
    /// </summary>
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

}
