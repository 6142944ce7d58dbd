// Part of the stand-in for the Unity engine: the UGUI layout types (sizes are worked out when asked).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's interface, this one has no flexibleWidth or flexibleHeight, so flexible sizes
    /// are never asked through it.
    /// </summary>
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, 0, e => e.minWidth, 0); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, 1, e => e.minHeight, 0); }
        public static float GetPreferredWidth(RectTransform rect) { return Mathf.Max(GetMinWidth(rect), GetLayoutProperty(rect, 0, e => e.preferredWidth, 0)); }
        public static float GetPreferredHeight(RectTransform rect) { return Mathf.Max(GetMinHeight(rect), GetLayoutProperty(rect, 1, e => e.preferredHeight, 0)); }

        // Of the enabled layout elements on the object, the highest priority giving a value (>= 0) wins; equal priorities give the largest.
        // Each element works out its input for the axis first, since no rebuild pass has done it.
        public static float GetLayoutProperty(RectTransform rect, int axis, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null) return 0;
            float value = defaultValue;
            int priority = int.MinValue;
            foreach (ILayoutElement e in rect.GetComponents<ILayoutElement>())
            {
                if (e is Behaviour b && !b.isActiveAndEnabled) continue;
                if (e.layoutPriority < priority) continue;
                if (axis == 0) e.CalculateLayoutInputHorizontal(); else e.CalculateLayoutInputVertical();
                float v = property(e);
                if (v < 0) continue;
                if (e.layoutPriority > priority) { value = v; priority = e.layoutPriority; }
                else if (v > value) value = v;
            }
            return value;
        }
    }

    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        /// <summary>
        /// Fixed at 1 in this stub, unlike Unity, where layoutPriority is a settable value that
        /// defaults to 1.
        /// </summary>
        public virtual int layoutPriority { get { return 1; } }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        /// <summary>
        /// Lacks Unity's PreferredSize mode, so a fitter here either leaves an axis alone or sets
        /// it to the minimum size.
        /// </summary>
        public enum FitMode { Unconstrained, MinSize }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }

        protected ContentSizeFitter() { }

        private RectTransform rectTransform { get { return transform as RectTransform; } }

        // The rect takes the min or preferred size that the layout elements on it give.
        private void HandleSelfFittingAlongAxis(int axis)
        {
            FitMode fit = axis == 0 ? m_HorizontalFit : m_VerticalFit;
            if (fit == FitMode.Unconstrained || rectTransform == null) return;
            float size = fit == FitMode.MinSize ? LayoutUtility.GetMinSize(rectTransform, axis) : LayoutUtility.GetPreferredSize(rectTransform, axis);
            rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }

        public virtual void SetLayoutHorizontal() { HandleSelfFittingAlongAxis(0); }
        public virtual void SetLayoutVertical() { HandleSelfFittingAlongAxis(1); }
    }

    /// <summary>
    /// Only sizes are worked out in this stub; unlike Unity's layout groups, there is no padding,
    /// and children are never moved or resized.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement
    {
        private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        private Vector2 m_TotalMinSize, m_TotalPreferredSize;

        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        // The children taking part: active ones that don't ignore layout.
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform rect = transform.GetChild(i) as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy) continue;
                ILayoutIgnorer ignorer = rect.GetComponent<ILayoutIgnorer>();
                if (ignorer != null && ignorer.ignoreLayout) continue;
                m_RectChildren.Add(rect);
            }
        }

        public abstract void CalculateLayoutInputVertical();

        public virtual float minWidth { get { return m_TotalMinSize.x; } }
        public virtual float preferredWidth { get { return m_TotalPreferredSize.x; } }
        public virtual float minHeight { get { return m_TotalMinSize.y; } }
        public virtual float preferredHeight { get { return m_TotalPreferredSize.y; } }
        public virtual int layoutPriority { get { return 0; } }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
        }
    }

    // Children keep their own sizes, one after another along the axis, spacing apart.
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        private float ChildSize(RectTransform child, int axis) { return axis == 0 ? child.rect.width : child.rect.height; }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            bool alongOtherAxis = isVertical ^ (axis == 1);
            float total = 0;
            for (int i = 0; i < rectChildren.Count; i++)
            {
                float size = ChildSize(rectChildren[i], axis);
                if (alongOtherAxis) total = Mathf.Max(size, total);
                else total += size + (i > 0 ? m_Spacing : 0);
            }
            SetLayoutInputForAxis(total, total, axis);
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, false); }
        /// <summary>
        /// Collects the children again and recomputes the width before the height, since a query
        /// here may ask for the vertical input alone; Unity's rebuild always runs the horizontal
        /// pass first.
        /// </summary>
        public override void CalculateLayoutInputVertical() { CalculateLayoutInputHorizontal(); CalcAlongAxis(1, false); }
    }

    // Children fill the cells row by row.
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }

        // Columns: the fixed count, as many as the rows need, or (flexible) as many as fit the width.
        private int Columns()
        {
            int n = rectChildren.Count;
            if (n == 0) return 1;
            if (m_Constraint == Constraint.FixedColumnCount) return m_ConstraintCount;
            if (m_Constraint == Constraint.FixedRowCount) return Mathf.CeilToInt(n / (float)m_ConstraintCount);
            float width = rectTransform != null ? rectTransform.rect.width : 0;
            // For Flexible, Unity takes one column as the minimum and about the square root of the
            // child count as preferred; here both come from the rect's current width. For example,
            // a width of 310, cell width 100 and spacing 5 give floor(315.001 / 105) = 3 columns,
            // then clamped to the child count.
            return Mathf.Clamp(Mathf.FloorToInt((width + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)), 1, n);
        }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            int cols = Columns();
            float w = cols * m_CellSize.x + (cols - 1) * m_Spacing.x;
            SetLayoutInputForAxis(w, w, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            base.CalculateLayoutInputHorizontal();
            int rows = Mathf.CeilToInt(rectChildren.Count / (float)Columns());
            float h = rows * m_CellSize.y + Mathf.Max(0, rows - 1) * m_Spacing.y;
            SetLayoutInputForAxis(h, h, 1);
        }
    }
}
