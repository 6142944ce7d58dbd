/*
 * Extends ContentSizeFitter so that, after the base class resizes this rect, the resulting width
 * or height plus offsets is copied onto every rect in Targets. The fit modes live in the
 * _horizontalFit and _verticalFit fields and reach the base through the HorizontalFit and
 * VerticalFit setters. Setting reversal swaps the axes, sending this rect's width to the targets'
 * heights and its height to their widths.
 */
using UnityEngine;
using UnityEngine.UI;

public class WContentSizeFitter : ContentSizeFitter
{
    public bool reversal;
    private float curWidth;
    private float curHeight;
    public RectTransform[] Targets;
    /// <summary>
    /// Entry i adds its own sizeDelta to Targets[i] on the driven axis, but only while its
    /// GameObject is active.
    /// </summary>
    public RectTransform[] AddTargetsSize;  //目标上额外所需添加的尺寸
    public Vector2 horiOffset;
    public Vector2 vertOffset;
    public ContentSizeFitter.FitMode _horizontalFit;
    public ContentSizeFitter.FitMode _verticalFit;

    public WContentSizeFitter() : base()
    {
        base.horizontalFit = _horizontalFit;
        base.verticalFit = _verticalFit;
    }

    public ContentSizeFitter.FitMode HorizontalFit
    {
        get { return _horizontalFit; }
        set
        {
            _horizontalFit = value;
            base.horizontalFit = _horizontalFit;
        }
    }

    public ContentSizeFitter.FitMode VerticalFit
    {
        get { return _verticalFit; }
        set
        {
            _verticalFit = value;
            base.verticalFit = _verticalFit;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void SetLayoutHorizontal()
    {
        // Returns early when the field-held mode is Unconstrained, so targets keep their size. The
        // width is read only after base.SetLayoutHorizontal has applied the fit.
        if (HorizontalFit == FitMode.Unconstrained)
        {
            return;
        }
        base.SetLayoutHorizontal();
        curWidth = (transform as RectTransform).sizeDelta.x;
        if (!reversal)
        {
            LayoutHorizontal(curWidth);
        }
        else
        {
            LayoutVertical(curWidth);
        }
    }

    private void LayoutHorizontal(float cur)
    {
        if (Targets != null && Targets.Length > 0)
        {
            for (int i = 0; i < Targets.Length; i++)
            {
                if (Targets[i] != null)
                {
                    // Example: cur 200 and horiOffset (10, 5) give a width of 215, and an active
                    // AddTargetsSize[i] that is 30 wide raises it to 245; the height is kept.
                    Targets[i].sizeDelta = new Vector2(cur + horiOffset.x + horiOffset.y, Targets[i].sizeDelta.y);
                    if (null != AddTargetsSize && AddTargetsSize.Length > i && null != AddTargetsSize[i] && AddTargetsSize[i].gameObject.activeSelf)
                    {
                        //添加额外尺寸
                        Targets[i].sizeDelta = new Vector2(Targets[i].sizeDelta.x + AddTargetsSize[i].sizeDelta.x, Targets[i].sizeDelta.y);
                    }
                }
            }
        }
    }

    public override void SetLayoutVertical()
    {
        if (VerticalFit == FitMode.Unconstrained)
        {
            return;
        }
        base.SetLayoutVertical();
        curHeight = (transform as RectTransform).sizeDelta.y;
        if (!reversal)
        {
            LayoutVertical(curHeight);
        }
        else
        {
            LayoutHorizontal(curHeight);
        }
    }

    private void LayoutVertical(float cur)
    {
        if (Targets != null && Targets.Length > 0)
        {
            for (int i = 0; i < Targets.Length; i++)
            {
                if (Targets[i] != null)
                {
                    // Works like LayoutHorizontal but on the height, using vertOffset and the
                    // added entry's height.
                    Targets[i].sizeDelta = new Vector2(Targets[i].sizeDelta.x, cur + vertOffset.x + vertOffset.y);
                    if (null != AddTargetsSize && AddTargetsSize.Length > i && null != AddTargetsSize[i] && AddTargetsSize[i].gameObject.activeSelf)
                    {
                        //添加额外尺寸
                        Targets[i].sizeDelta = new Vector2(Targets[i].sizeDelta.x, Targets[i].sizeDelta.y + AddTargetsSize[i].sizeDelta.y);
                    }
                }
            }
        }
    }
}
