/*
 * Keeps a horizontal layout at least as wide as its parent. It also switches the enclosing
 * ScrollRect between elastic and clamped scrolling, depending on whether the content overflows.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorizontalLayoutTool : HorizontalLayoutGroup
{
    private float minWidth;
    ScrollRect sr;
    protected override void Start()
    {
        base.Start();
        minWidth = (transform.parent as RectTransform).rect.size.x;
        sr = gameObject.GetComponentInParent<ScrollRect>();
    }

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();
        // With a parent 600 wide, content that prefers 800 becomes 800 wide and scrolls
        // elastically. Content that prefers 400 is stretched to 600 and clamped.
        if (preferredWidth > minWidth)
        {
            rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
            if (sr != null)
            {
                sr.movementType = ScrollRect.MovementType.Elastic;
            }
        }
        else
        {
            rectTransform.sizeDelta = new Vector2(minWidth, preferredHeight);
            if (sr != null)
            {
                sr.movementType = ScrollRect.MovementType.Clamped;
            }
        }
    }
}
