/*
 * Recycles a small pool of row objects inside a ScrollRect to show an array of any length. Init
 * takes the content's first child as template and sizes the pool to the rows that fit in the
 * viewport plus ROW_PADDING, cloning or deactivating children to match. SetData and AddData set
 * the content height to rows times row height, and PrepareItems places the pool from the current
 * scroll position. Each Update moves rows that scrolled past one edge to the other edge and
 * re-renders them with the matching data index. Subclasses get OnEod or OnNotEod depending on
 * whether the pool reaches the end of the data, for example to load more through AddData.
 */
using System;
using System.Collections;
using drataVio.core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Almost as infinite as you can get with a smartphone :D
/// </summary>
public abstract class InfiniteScroller <T> : InfiniteScroller {
    /// <summary>
    /// Starts empty so IsEmpty and Render work before any data is set.
    /// </summary>
    private T[] _data = new T[0];
    
    private ScrollRect _scrollRect;
    private RectTransform _contentTx;
    
    /// <summary>
    /// Data index shown by the topmost pooled row.
    /// </summary>
    private int _modelIndex;

    /// <summary>
    /// Y position of the topmost row, kept equal to _modelIndex * _prefabHeight and compared with
    /// the content's anchoredPosition in Update.
    /// </summary>
    private float _contentPos;
    /// <summary>
    /// Stored negated because rows stack downward in negative y: a 100-unit row gives -100 here and
    /// 0.01 in _invertedPrefabHeight.
    /// </summary>
    private float _prefabHeight;
    private float _invertedPrefabHeight;

    /// <summary>
    /// Ring index into _items of the row currently at the top.
    /// </summary>
    private int _itemsIndex;

    private Item[] _items;

    protected override void OnRectTransformDimensionsChange() {
        // Skipped before Init has run and while inactive, since a coroutine cannot start on an
        // inactive object.
        if (!_scrollRect || !gameObject.activeInHierarchy) {
            return;
        }

        StartCoroutine(MaybeResize());
    }

    /// <summary>
    /// Waits for any layout rebuild to finish so the viewport height is final; the pool only ever
    /// grows here, never shrinks.
    /// </summary>
    private IEnumerator MaybeResize() {
        while (CanvasUpdateRegistry.IsRebuildingLayout()) {
            yield return null;
        }

        var viewportHeight = _scrollRect.viewport ? _scrollRect.viewport.rect.height : (transform as RectTransform).rect.height;

        var numRequired = Mathf.CeilToInt(viewportHeight * _invertedPrefabHeight) + ROW_PADDING;
        if (numRequired <= _items.Length) {
            Debug.Log($"numRequired = {numRequired} <= _items.Length = {_items.Length}");
            yield break;
        }

        var oldLength = _items.Length;
        Array.Resize(ref _items, numRequired);
        // Existing children beyond the old pool are wrapped first; FillEmUp then clones the
        // template for anything still missing.
        for (int i = oldLength, max = Math.Min(numRequired, _contentTx.childCount); i < max; i++) {
            _items[i] = new Item(_contentTx.GetChild(i), this);
        }

        FillEmUp(numRequired, _contentTx.childCount, _items[0]);

        PrepareItems();
    }

    /// <summary>
    /// Clones the template for indices from numChildren up to numRequired and deactivates children
    /// beyond numRequired; at most one of the two loops does work.
    /// </summary>
    private void FillEmUp(int numRequired, int numChildren, Item firstItem) {
        var then = DateTime.UtcNow;
        var created = 0;
        for (var i = numChildren; i < numRequired; i++) {
            var child = Instantiate(firstItem.tx, _contentTx, false);
            _items[i] = new Item(child, this);
            created++;
        }

        then = DateTime.UtcNow;
        var deactivated = 0;
        for (var i = numRequired; i < numChildren; i++) {
            _contentTx.GetChild(i).SetActive(false);
            deactivated++;
        }
    }

    protected override void Start () {
        Init();
    }

    private void Init () {
        if (_scrollRect != null) {
            return;
        }

        _scrollRect = GetComponent<ScrollRect>();
        // Replaces the sensitivity with the constant 30, keeping the sign it had.
        _scrollRect.scrollSensitivity = (_scrollRect.scrollSensitivity >= 0 ? scrollSensitivity : -scrollSensitivity);
        _contentTx = _scrollRect.content;

        var numChildren = _contentTx.childCount;
        if (numChildren == 0) {
            throw new InvalidOperationException("no children");
        }

        var firstItem = new Item(_contentTx.GetChild(0), this);
        // Row height comes from the first child: with a viewport of 450 and rows of 100, ceil(4.5)
        // + 1 gives a pool of 6.
        _prefabHeight = -firstItem.tx.sizeDelta.y;
        _invertedPrefabHeight = 1f / -_prefabHeight;

        var viewportHeight = _scrollRect.viewport ? _scrollRect.viewport.rect.height : (transform as RectTransform).rect.height;

        var numRequired = Mathf.CeilToInt(viewportHeight * _invertedPrefabHeight) + ROW_PADDING;

        _items = new Item[numRequired];
        _items[0] = firstItem;
        for (int i = 1, max = Math.Min(numRequired, numChildren); i < max; i++) {
            _items[i] = new Item(_contentTx.GetChild(i), this);
        }

        FillEmUp(numRequired, numChildren, firstItem);
    }

    /// <summary>
    /// Indices outside the data hide the row, so a pool larger than the data shows only real rows.
    /// </summary>
    private void Render(int index, Entry e) {
        if (index < 0 || index >= _data.Length) {
            e.SetActive(false);
            return;
        }

        e.SetData(_data, index);
        e.SetActive(true);
    }

    private void Update () {
        var resetEvents = false;

        // True once the top row has scrolled fully above the viewport; that row moves to just
        // below the last pooled row and the window advances one index.
        while (_contentTx.anchoredPosition.y + _contentPos > -_prefabHeight) {
            resetEvents = true;
            var item = _items[_itemsIndex];
            item.tx.anchoredPosition = new Vector2(0f, (_items.Length + _modelIndex) * _prefabHeight);

            Render(_items.Length + _modelIndex, item.e);

            _itemsIndex++;
            if (_itemsIndex == _items.Length) {
                _itemsIndex = 0;
            }
            _modelIndex++;
            _contentPos += _prefabHeight;
        }

        // True when a gap opens above the top row; the row before the ring index moves up to fill
        // it and the window steps back one index.
        while (_contentTx.anchoredPosition.y + _contentPos < 0f) {
            resetEvents = true;
            _itemsIndex--;
            if (_itemsIndex == -1) {
                _itemsIndex = _items.Length - 1;
            }
            _modelIndex--;
            _contentPos -= _prefabHeight;

            var item = _items[_itemsIndex];
            item.tx.anchoredPosition = new Vector2(0f, _modelIndex * _prefabHeight);

            Render(_modelIndex, item.e);
        }

        // Events fire only after rows actually moved, not every frame.
        if (resetEvents) {
            HandleEvents();
        }
    }

    /// <summary>
    /// _items.Length + _modelIndex is one past the last pooled row: 6 rows at index 14 with 20 data
    /// items gives 20, so OnEod fires.
    /// </summary>
    private void HandleEvents() {
        if (_items.Length + _modelIndex >= _data.Length) {
            OnEod();
        }
        else {
            OnNotEod();
        }
    }

    /// <summary>
    /// The top index comes from the scroll offset, clamped between 0 and content rows minus pool
    /// size. With 2000 units of content, 100-unit rows and 6 rows, the maximum is 14; an offset of
    /// 730 gives floor(7.3) = 7. When the data is shorter than the pool, the maximum goes negative
    /// and the clamp yields 0.
    /// </summary>
    private void PrepareItems () {
        _itemsIndex = 0;

        var maxModelIndex = Mathf.RoundToInt(_contentTx.sizeDelta.y * _invertedPrefabHeight) - _items.Length;
        var whatWePlanedFor = Mathf.FloorToInt(_contentTx.anchoredPosition.y * _invertedPrefabHeight);
        _modelIndex = Math.Max(Math.Min(whatWePlanedFor, maxModelIndex), 0);
        _contentPos = _modelIndex * _prefabHeight;

        var pos = new Vector2(0f, _contentPos);
        for (int i = 0, max = _items.Length; i < max; i++) {
            var item = _items[i];
            item.tx.anchoredPosition = pos;

            Render(i + _modelIndex, item.e);

            pos.y += _prefabHeight;
        }

        HandleEvents();
    }

    private void Resize() {
        var size = _contentTx.sizeDelta;
        // Content height becomes data length times row height, for example 20 items of 100 give
        // 2000.
        size.y = -_prefabHeight * _data.Length;
        _contentTx.sizeDelta = size;

        PrepareItems();
    }

    public bool IsEmpty() {
        return _data.Length == 0;
    }

    public void ScrollDown() {
        _scrollRect.verticalNormalizedPosition = 0f;
    }

    public void SetDataAndReset(T[] data) {
        SetData(data, true);
    }

    public void SetData(T[] data) {
        SetData(data, false);
    }

    private void SetData(T[] data, bool startAtFirst) {
        if (data == null) {
            throw new ArgumentException("data is null");
        }

        _data = data;
        // Init here lets SetData work even when it is called before Start.
        Init();

        if (startAtFirst) {
            // Only the reset variant jumps to the top (normalized 1); plain SetData keeps the
            // current scroll position.
            _scrollRect.verticalNormalizedPosition = 1f;
        }
        
        Resize();
    }

    protected void AddData(T[] newData) {
        if (newData == null) {
            throw new ArgumentException("newData is null");
        }

        // Appending keeps the scroll position, since Resize recomputes the window from the current
        // offset.
        Utilities.AddAll(ref _data, newData);
        
        Resize();
    }

    protected T[] data => _data;

    protected virtual void OnEod() {
    }

    protected virtual void OnNotEod() {
    }

    /// <summary>
    /// Component each row must carry; by default the indexed SetData forwards the single element to
    /// SetData(T).
    /// </summary>
    public abstract class Entry : MonoBehaviour {
        public virtual void Init(InfiniteScroller scroller) {
        }
        public virtual void SetData(T data) {
        }
        public virtual void SetData(T[] data, int index) {
            SetData(data[index]);
 
        }
    }

    /// <summary>
    /// Pairs a row's Entry with its RectTransform; building one calls Entry.Init, so every wrap
    /// initializes the entry.
    /// </summary>
    private struct Item {
        public readonly Entry e;
        public readonly RectTransform tx;

        public Item(Transform t, InfiniteScroller scroller) {
            e = t.GetComponent<Entry>();
            tx = t as RectTransform;
            e.Init(scroller);
        }
    }
}

/// <summary>
/// Non-generic base that holds the shared constants and lets Entry.Init receive a scroller without
/// knowing T.
/// </summary>
public abstract class InfiniteScroller : UIBehaviour {
    protected const float scrollSensitivity = 30;

    /// <summary>
    /// One extra row beyond the viewport height, so partly visible rows at both edges are covered
    /// while scrolling.
    /// </summary>
    protected const int ROW_PADDING = 1;
}
