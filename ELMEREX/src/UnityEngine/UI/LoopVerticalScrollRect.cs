/*
 * Vertical variant of the looping scroll rect. It measures items by height and maps the scroll
 * axis to y. On each bounds check it creates or removes items at both ends, so the content only
 * covers the visible area plus a threshold.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
    [DisallowMultipleComponent]
    public class LoopVerticalScrollRect : LoopScrollRect
    {
		protected override float GetSize(RectTransform item)
        {
            // The size includes spacing, then the grid cell height if there is a grid, otherwise a
            // fixed itemSize, or the item's preferred height when itemSize is zero; spacing 10
            // with cell height 100 gives 110.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.y;
            }
            else
            {
                if (itemSize == Vector2.zero)
                {
                    size += LayoutUtility.GetPreferredHeight(item);
                }
                else
                    size += itemSize.y;
            }
            return size;
        }
        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();
            directionSign = -1;
            // Grids must fix the column count; any other constraint only produces a logged error
            // and is not prevented.
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // When the viewport reaches below the content, items are appended until the gap is
            // covered or NewItemAtEnd returns 0 because there are no more items.
            if (viewBounds.min.y < contentBounds.min.y)
            {
                float size = NewItemAtEnd();
                float totalSize = size;
                // contentBounds is not recomputed inside the loop, so totalSize shifts its edge by
                // what has been added so far; with view min -500, content min -300 and items 110
                // tall, two items give 220, -500 < -520 fails, and the loop stops.
                while (size > 0 && viewBounds.min.y < contentBounds.min.y - totalSize)
                {
                    size = NewItemAtEnd();
                    totalSize += size;
                }
                if (totalSize > 0)
                    changed = true;
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                // Items are removed only once the content overshoots the view by more than
                // threshold, so an item that was just added is not removed again on the next
                // check.
                float size = DeleteItemAtEnd();
                float totalSize = size;
                while (size > 0 && viewBounds.min.y > contentBounds.min.y + threshold + totalSize)
                {
                    size = DeleteItemAtEnd();
                    totalSize += size;
                }
                if (totalSize > 0)
                    changed = true;
            }

            // The top edge is handled the same way using items at the start, independently of the
            // bottom edge.
            if (viewBounds.max.y > contentBounds.max.y)
            {
                float size = NewItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.max.y > contentBounds.max.y + totalSize)
                {
                    size = NewItemAtStart();
                    totalSize += size;
                }
                if (totalSize > 0)
                    changed = true;
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                float size = DeleteItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.max.y < contentBounds.max.y - threshold - totalSize)
                {
                    size = DeleteItemAtStart();
                    totalSize += size;
                }
                if (totalSize > 0)
                    changed = true;
            }
            // True when any item was added or removed, so the caller knows the content changed.
            return changed;
        }
    }
}
