/*
 * InitOnStart sets a LoopScrollRect's item count and fills its cells once at Start.
 * LoopHorizontalScrollRect adapts the loop scroll base to the x axis. It supplies each item's
 * width, maps between a vector and a scalar position, and decides each frame whether to add or
 * remove cells at either end of the content. LoopScrollSendIndexSource hands each cell its index
 * through SendMessage and an optional callback.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ELMEREX
{
    [RequireComponent(typeof(UnityEngine.UI.LoopScrollRect))]
    [DisallowMultipleComponent]
    public class InitOnStart : MonoBehaviour
    {
        public int offset = 0;
        public int totalCount = -1;
        void Start()
        {
            var loopScroll = GetComponent<UnityEngine.UI.LoopScrollRect>();
            // The count is assigned before RefillCells so the refill uses it; offset is passed as
            // the refill start.
            loopScroll.totalCount = totalCount;
            loopScroll.RefillCells(offset);
        }
    }
}

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Horizontal Scroll Rect", 50)]
    [DisallowMultipleComponent]
    public class LoopHorizontalScrollRect : LoopScrollRect
    {
        /// <summary>
        /// Width along the scroll axis is spacing plus the first available of: the grid cell width,
        /// the layout's preferred width when itemSize is zero, or itemSize.x. For example, spacing
        /// 10 and itemSize (100, 50) give 110.
        /// </summary>
        protected override float GetSize(RectTransform item)
        {
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.x;
            }
            else if (itemSize == Vector2.zero)
            {
                size += LayoutUtility.GetPreferredWidth(item);
            }
            else
            {
                size += itemSize.x;
            }
            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            // The x value is negated, and GetVector negates back. GetVector(30) is (-30, 0), and
            // GetDimension of that returns 30.
            return -vector.x;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(-value, 0);
        }

        protected override void Awake()
        {
            base.Awake();
            // Set after base.Awake so this value replaces anything the base assigns.
            directionSign = 1;

            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            // Only a row-count grid fits horizontal scrolling. Any other constraint only logs an
            // error and setup continues.
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedRowCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // The view's right edge is past the content, so cells are added at the end. The
            // threshold on the removal branch leaves a margin so one cell is not added and removed
            // on alternate frames.
            if (viewBounds.max.x > contentBounds.max.x)
            {
                float size = NewItemAtEnd();
                float totalSize = size;
                // contentBounds is not refreshed inside the loop, so totalSize stands in for the
                // added width. For example, with view max 500, content max 380 and 100-wide cells:
                // after one add, 500 > 480 adds again; then 500 > 580 fails and the loop stops. A
                // size of 0 means no cell was available.
                while (size > 0 && viewBounds.max.x > contentBounds.max.x + totalSize)
                {
                    size = NewItemAtEnd();
                    totalSize += size;
                }
                if (totalSize > 0)
                {
                    changed = true;
                }
            }
            else if (viewBounds.max.x < contentBounds.max.x - threshold)
            {
                float size = DeleteItemAtEnd();
                float totalSize = size;
                // Removal stops once the remaining overhang is within the threshold or
                // DeleteItemAtEnd returns 0.
                while (size > 0 && viewBounds.max.x < contentBounds.max.x  - threshold - totalSize)
                {
                    size = DeleteItemAtEnd();
                    totalSize += size;
                }
                if (totalSize > 0)
                {
                    changed = true;
                }
            }

            // The left edge is handled separately, so one call can change both ends; changed is
            // true if either end moved.
            if (viewBounds.min.x < contentBounds.min.x)
            {
                float size = NewItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.min.x < contentBounds.min.x - totalSize)
                {
                    size = NewItemAtStart();
                    totalSize += size;
                }
                if (totalSize > 0)
                {
                    changed = true;
                }
            }
            else if (viewBounds.min.x > contentBounds.min.x + threshold)
            {
                float size = DeleteItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.min.x > contentBounds.min.x + threshold + totalSize)
                {
                    size = DeleteItemAtStart();
                    totalSize += size;
                }
                if (totalSize > 0)
                {
                    changed = true;
                }
            }
            return changed;
        }
    }

    public class LoopScrollSendIndexSource : LoopScrollDataSource
    {
        /// <summary>
        /// Stateless shared instance.
        /// </summary>
        public static readonly LoopScrollSendIndexSource Instance = new LoopScrollSendIndexSource();

        public override void ProvideData(Transform transform, int idx)
        {
            // Uses Unity's default RequireReceiver option, so a cell with no ScrollCellIndex
            // method logs an error.
            transform.SendMessage("ScrollCellIndex", idx);

            if (LoopObjCallBack != null)
            {
                LoopObjCallBack(transform, idx);
            }
        }
    }
}
