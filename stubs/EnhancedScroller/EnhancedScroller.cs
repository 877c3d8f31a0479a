// Stand-in for the EnhancedScroller asset (EnhancedUI.EnhancedScroller): a list that asks its delegate for the
// number of cells, their sizes and their views. Nothing is drawn, so every cell counts as visible; positions are
// plain numbers along the list. The delegate types of this namespace are in src/EnhancedUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        [NonSerialized] public int cellIndex;
        [NonSerialized] public int dataIndex;
        [NonSerialized] public bool active;
        internal EnhancedScrollerCellView prefab;

        public virtual void RefreshCellView() { }
    }

    public class EnhancedScroller : MonoBehaviour
    {
        /// <summary>
        /// EnhancedScroller offers many more tween curves; only these two exist here, and linear is
        /// the only animated one.
        /// </summary>
        public enum TweenType { immediate, linear }

        public float spacing;
        public IEnhancedScrollerDelegate Delegate { get; set; }
        public ScrollRect ScrollRect => GetComponent<ScrollRect>();
        public float ScrollPosition { get; private set; }
        public float ScrollSize { get; private set; }

        private readonly List<EnhancedScrollerCellView> activeCells = new List<EnhancedScrollerCellView>();
        private readonly List<EnhancedScrollerCellView> recycled = new List<EnhancedScrollerCellView>();
        private readonly List<float> offsets = new List<float>();
        private readonly List<float> sizes = new List<float>();
        private Coroutine tween;

        public void ReloadData(float scrollPositionFactor = 0)
        {
            foreach (var cell in activeCells)
            {
                cell.active = false;
                cell.gameObject.SetActive(false);
                recycled.Add(cell);
            }
            activeCells.Clear();
            offsets.Clear();
            sizes.Clear();
            if (Delegate == null) return;
            int count = Delegate.GetNumberOfCells(this);
            float pos = 0;
            for (int i = 0; i < count; i++)
            {
                float size = Delegate.GetCellViewSize(this, i);
                offsets.Add(pos);
                sizes.Add(size);
                pos += size + (i < count - 1 ? spacing : 0);
            }
            ScrollSize = pos;
            ScrollPosition = Mathf.Clamp(scrollPositionFactor * ScrollSize, 0, ScrollSize);
            for (int i = 0; i < count; i++)
            {
                var cell = Delegate.GetCellView(this, i, i);
                cell.dataIndex = i;
                cell.cellIndex = i;
                cell.active = true;
                activeCells.Add(cell);
            }
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            // Recycled views are matched by prefab here, while EnhancedScroller matches them by
            // the cell view's cellIdentifier.
            var cell = recycled.Find(c => c != null && c.prefab == cellPrefab);
            if (cell != null)
                recycled.Remove(cell);
            else
            {
                cell = Instantiate(cellPrefab, transform);
                cell.prefab = cellPrefab;
            }
            cell.gameObject.SetActive(true);
            return cell;
        }

        public void RefreshActiveCellViews()
        {
            foreach (var cell in activeCells)
                cell.RefreshCellView();
        }

        // Moves to the point at cellOffset (0 start .. 1 end) of the cell. With no viewport, scrollerOffset has nothing to act on.
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0, bool useSpacing = true,
            TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null)
        {
            if (dataIndex < 0 || dataIndex >= offsets.Count) { jumpComplete?.Invoke(); return; }
            float target = offsets[dataIndex] - (useSpacing ? 0 : dataIndex * spacing) + cellOffset * sizes[dataIndex];
            target = Mathf.Clamp(target, 0, ScrollSize);
            if (tween != null) StopCoroutine(tween);
            tween = null;
            if (tweenType == TweenType.immediate || tweenTime <= 0)
            {
                ScrollPosition = target;
                jumpComplete?.Invoke();
            }
            else
                tween = StartCoroutine(Tween(ScrollPosition, target, tweenTime, jumpComplete));
        }

        private IEnumerator Tween(float from, float to, float time, Action done)
        {
            for (float t = 0; t < time; t += Time.unscaledDeltaTime)
            {
                ScrollPosition = from + (to - from) * (t / time);
                yield return null;
            }
            ScrollPosition = to;
            tween = null;
            done?.Invoke();
        }
    }
}
