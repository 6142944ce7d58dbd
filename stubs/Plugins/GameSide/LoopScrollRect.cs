// Stand-in for the UGUI extension's LoopScrollRect base (with LoopScrollDataSource, LoopScrollPrefabSource): a scroll list that keeps only the cells in view. Compiled with the game (its default data source is a LoopScrollSendIndexSource of the game's).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LoopScrollDataSource
    {
        public Action<Transform, int> LoopObjCallBack;
        public abstract void ProvideData(Transform transform, int idx);
    }

    // Cells are copies of the prefab at Resources/prefabName; cells let go of are kept for reuse.
    [Serializable]
    public class LoopScrollPrefabSource
    {
        public string prefabName;
        readonly Stack<GameObject> pool = new Stack<GameObject>();
        GameObject prefab;

        public virtual GameObject GetObject()
        {
            while (pool.Count > 0)
            {
                GameObject kept = pool.Pop();
                if (kept != null) return kept;
            }
            if (prefab == null) prefab = Resources.Load<GameObject>(prefabName);
            GameObject go = Object.Instantiate(prefab);
            if (!(go.transform is RectTransform)) go.AddComponent<RectTransform>();
            return go;
        }

        public virtual void ReturnObject(Transform go, Transform keeper)
        {
            go.gameObject.SetActive(false);
            go.SetParent(keeper, false);
            pool.Push(go.gameObject);
        }
    }

    /// <summary>
    /// Dragging only moves the content by the pointer's delta along the scroll axis. The
    /// extension's LoopScrollRect also has inertia, elastic bounds, scroll-wheel input and
    /// scrollbars, and this stub has none of them.
    /// </summary>
    public abstract class LoopScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public LoopScrollPrefabSource prefabSource = new LoopScrollPrefabSource();
        // Each list has its own data source, as each list has its own LoopObjCallBack.
        public LoopScrollDataSource dataSource = new LoopScrollSendIndexSource();
        // Number of data items; a negative count is endless.
        public int totalCount;
        public bool EnableDrag = true;
        public RectTransform content;
        // Size of one cell when the cells give none (zero: taken from the cell's layout).
        public Vector2 itemSize;

        protected float contentSpacing;
        protected float threshold;
        protected int directionSign;
        protected GridLayoutGroup m_GridLayout;
        protected int itemTypeStart, itemTypeEnd;
        int perLine = 1;
        bool dragging;

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected override void Awake()
        {
            base.Awake();
            m_GridLayout = content.GetComponent<GridLayoutGroup>();
            if (m_GridLayout != null)
            {
                perLine = m_GridLayout.constraintCount;
                contentSpacing = Mathf.Abs(GetDimension(m_GridLayout.spacing));
            }
            else
            {
                var group = content.GetComponent<HorizontalOrVerticalLayoutGroup>();
                if (group != null) contentSpacing = group.spacing;
            }
        }

        int Axis { get { return GetVector(1).x != 0 ? 0 : 1; } }
        bool Endless { get { return totalCount < 0; } }

        RectTransform View { get { return (RectTransform)transform; } }

        Bounds Local(RectTransform rt)
        {
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            var b = new Bounds(View.InverseTransformPoint(corners[0]), Vector3.zero);
            for (int i = 1; i < 4; i++) b.Encapsulate(View.InverseTransformPoint(corners[i]));
            return b;
        }

        Bounds ViewBounds { get { Rect r = View.rect; return new Bounds(r.center, r.size); } }

        // Moves the content towards its end (negative: towards its start), leaving the cells where they were.
        void Shift(float toEnd) { content.anchoredPosition += GetVector(toEnd); }

        void Grow(float size)
        {
            Vector2 s = content.sizeDelta;
            s[Axis] = Mathf.Max(0, s[Axis] + size);
            content.sizeDelta = s;
            threshold = Mathf.Max(threshold, size * 1.5f);
        }

        RectTransform NewCell(int index, bool atStart)
        {
            var cell = (RectTransform)prefabSource.GetObject().transform;
            cell.SetParent(content, false);
            if (atStart) cell.SetAsFirstSibling(); else cell.SetAsLastSibling();
            cell.gameObject.SetActive(true);
            dataSource.ProvideData(cell, index);
            return cell;
        }

        void DropCell(int sibling) { prefabSource.ReturnObject(content.GetChild(sibling), transform); }

        // Each of these adds or removes one line of cells and returns the line's size (0: nothing done; the last line stays).
        protected float NewItemAtStart()
        {
            if (!Endless && itemTypeStart < perLine) return 0;
            float size = 0;
            for (int i = 0; i < perLine; i++)
            {
                itemTypeStart--;
                size = Mathf.Max(size, GetSize(NewCell(itemTypeStart, true)));
            }
            Grow(size);
            Shift(size);
            return size;
        }

        protected float NewItemAtEnd()
        {
            if (!Endless && itemTypeEnd >= totalCount) return 0;
            float size = 0;
            for (int i = 0; i < perLine && (Endless || itemTypeEnd < totalCount); i++)
            {
                size = Mathf.Max(size, GetSize(NewCell(itemTypeEnd, false)));
                itemTypeEnd++;
            }
            Grow(size);
            return size;
        }

        protected float DeleteItemAtStart()
        {
            if (itemTypeEnd - itemTypeStart <= perLine) return 0;
            float size = 0;
            for (int i = 0; i < perLine; i++)
            {
                size = Mathf.Max(size, GetSize((RectTransform)content.GetChild(0)));
                DropCell(0);
                itemTypeStart++;
            }
            Grow(-size);
            Shift(-size);
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            if (itemTypeEnd - itemTypeStart <= perLine) return 0;
            int last = (itemTypeEnd - itemTypeStart) % perLine;
            float size = 0;
            for (int i = 0; i < (last == 0 ? perLine : last); i++)
            {
                size = Mathf.Max(size, GetSize((RectTransform)content.GetChild(content.childCount - 1)));
                DropCell(content.childCount - 1);
                itemTypeEnd--;
            }
            Grow(-size);
            return size;
        }

        public void ClearCells()
        {
            itemTypeStart = itemTypeEnd = 0;
            totalCount = 0;
            for (int i = content.childCount - 1; i >= 0; i--) DropCell(i);
            Vector2 s = content.sizeDelta;
            s[Axis] = 0;
            content.sizeDelta = s;
        }

        // Gives every cell its data again, letting go of cells past the end of the data.
        public void RefreshCells()
        {
            itemTypeEnd = itemTypeStart;
            for (int i = 0; i < content.childCount; i++)
            {
                if (Endless || itemTypeEnd < totalCount)
                {
                    dataSource.ProvideData(content.GetChild(i), itemTypeEnd);
                    itemTypeEnd++;
                }
                else DropCell(i--);
            }
        }

        // Rebuilds the cells from data item 'offset' (rounded down to its line's start), filling the view.
        public void RefillCells(int offset = 0)
        {
            for (int i = content.childCount - 1; i >= 0; i--) DropCell(i);
            if (!Endless) offset = Mathf.Clamp(offset, 0, totalCount);
            itemTypeStart = itemTypeEnd = offset - ((offset % perLine) + perLine) % perLine;
            Vector2 s = content.sizeDelta;
            s[Axis] = 0;
            content.sizeDelta = s;
            Vector2 p = content.anchoredPosition;
            p[Axis] = 0;
            content.anchoredPosition = p;
            float toFill = Mathf.Abs(GetDimension(View.rect.size)), filled = 0, size;
            while (filled < toFill && (size = NewItemAtEnd()) > 0) filled += size;
            while (filled < toFill && (size = NewItemAtStart()) > 0) filled += size;
        }

        // Scrolls, 'speed' units a second, until the cell of data item 'index' is at the start of the view.
        public void SrollToCell(int index, float speed)
        {
            if (!Endless && (index < 0 || index >= totalCount))
            {
                Debug.LogWarning("invalid index " + index);
                return;
            }
            StopAllCoroutines();
            StartCoroutine(ScrollTo(index, speed));
        }

        IEnumerator ScrollTo(int index, float speed)
        {
            float last = float.NaN;
            while (true)
            {
                yield return null;
                if (dragging) continue;
                float step = speed * Time.deltaTime, move;
                if (index < itemTypeStart) move = -step;
                else if (index >= itemTypeEnd) move = step;
                else
                {
                    Bounds view = ViewBounds, cell = Local((RectTransform)content.GetChild(index - itemTypeStart));
                    float offset = GetDimension(new Vector2(view.min.x - cell.min.x, view.max.y - cell.max.y));
                    if (Mathf.Abs(offset) < 0.1f || offset == last) yield break;
                    last = offset;
                    move = Mathf.Clamp(offset, -step, step);
                }
                Shift(move);
                UpdateItems(ViewBounds, Local(content));
            }
        }

        protected virtual void LateUpdate()
        {
            if (content != null && content.childCount > 0) UpdateItems(ViewBounds, Local(content));
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { dragging = EnableDrag && eventData.button == PointerEventData.InputButton.Left; }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging) return;
            Vector2 p = content.anchoredPosition;
            p[Axis] += eventData.delta[Axis];
            content.anchoredPosition = p;
            UpdateItems(ViewBounds, Local(content));
        }

        public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }
    }
}
