// Stand-in for the EnhancedScroller package: a vertical list that asks its delegate for the cell
// count, sizes and views, shows the cells that fit its rectangle from ScrollPosition on, recycles
// the instances of each cell prefab, and reloads when it gets a delegate or is shown again.
// Not EnhancedScroller's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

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
        public int cellIndex, dataIndex;
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType { immediate, linear }

        public bool started;
        private IEnhancedScrollerDelegate _delegate;
        private bool reload;
        private float scrollPosition;
        private readonly List<float> offsets = new List<float>();
        private readonly List<EnhancedScrollerCellView> active = new List<EnhancedScrollerCellView>();
        private readonly List<EnhancedScrollerCellView> recycled = new List<EnhancedScrollerCellView>();
        private readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> prefabOf = new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();

        public IEnhancedScrollerDelegate Delegate
        {
            get { return _delegate; }
            set { _delegate = value; reload = true; }
        }

        private Transform Container
        {
            get
            {
                if (transform.childCount == 0) new GameObject("Container").transform.SetParent(transform);
                return transform.GetChild(0);
            }
        }

        /// <summary>
        /// Only the height is read because this stub scrolls vertically only, with no spacing or
        /// padding, while EnhancedScroller can also scroll horizontally and applies both.
        /// </summary>
        private float ViewSize { get { return GetComponent<RectTransform>().rect.height; } }
        private float ContentSize { get { return offsets.Count == 0 ? 0 : offsets[offsets.Count - 1]; } }

        public float ScrollPosition
        {
            get { return scrollPosition; }
            set { scrollPosition = Mathf.Clamp(value, 0, Math.Max(0, ContentSize - ViewSize)); Refresh(); }
        }

        void OnEnable() { if (_delegate != null) reload = true; }
        void Start() { started = true; }
        void Update() { if (reload) ReloadData(); }

        public void ReloadData()
        {
            reload = false;
            offsets.Clear();
            if (_delegate == null) return;
            int count = _delegate.GetNumberOfCells(this);
            float total = 0;
            for (int i = 0; i < count; i++) { total += _delegate.GetCellViewSize(this, i); offsets.Add(total); }
            ScrollPosition = scrollPosition;
        }

        private void Refresh()
        {
            foreach (var cell in active) { cell.gameObject.SetActive(false); recycled.Add(cell); }
            active.Clear();
            if (_delegate == null) return;
            for (int i = GetCellViewIndexAtPosition(scrollPosition); i >= 0 && i < offsets.Count; i++)
            {
                float start = i == 0 ? 0 : offsets[i - 1];
                if (start >= scrollPosition + ViewSize) break;
                // The cell index always equals the data index here, since this stub has no looping
                // mode.
                var cell = _delegate.GetCellView(this, i, i);
                cell.dataIndex = cell.cellIndex = i;
                cell.transform.localPosition = new Vector3(0, scrollPosition - start, 0);
                cell.transform.SetAsLastSibling();
                cell.gameObject.SetActive(true);
                active.Add(cell);
            }
        }

        /// <summary>A recycled instance of the prefab, else a new one in the container.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            var cell = recycled.FirstOrDefault(c => prefabOf[c] == cellPrefab);
            if (cell != null) { recycled.Remove(cell); return cell; }
            cell = Instantiate(cellPrefab, Container, false);
            prefabOf[cell] = cellPrefab;
            return cell;
        }

        /// <summary>
        /// The offsets, the spacing flag and the tween arguments are ignored, so the jump is always
        /// immediate to the top of the cell and jumpComplete runs at once; EnhancedScroller can
        /// tween and place the cell by those offsets.
        /// </summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0, bool useSpacing = true, TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null)
        {
            if (reload) ReloadData();
            ScrollPosition = dataIndex <= 0 || offsets.Count == 0 ? 0 : offsets[Math.Min(dataIndex, offsets.Count) - 1];
            if (jumpComplete != null) jumpComplete();
        }

        public int GetCellViewIndexAtPosition(float position)
        {
            for (int i = 0; i < offsets.Count; i++)
                if (position < offsets[i]) return i;
            return offsets.Count - 1;
        }
    }
}
