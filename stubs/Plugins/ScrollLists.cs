// Stands in for the Turbocharged scroll list package: lists over a ScrollRect that put one item prefab per data entry into its content, laid out in a grid, a row or a column.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>On each item a list instantiates: the entry it shows.</summary>
public class ScrollListItem : MonoBehaviour
{
    public int index;
    public object data;
}

/// <summary>
/// Keeps one item per data entry in the ScrollRect's content, reusing items in order when the data changes,
/// and sizes the content to hold them. An item is placed by its anchoredPosition, taken from the content's
/// centre (the default anchors and pivot). The layout settings are the game's (Grid/Horizontal/VerticalLayoutSettings),
/// read by field name, since this assembly cannot name the game's types.
/// </summary>
public abstract class ScrollList
{
    /// <summary>(item, data, isFresh): renders an entry; isFresh when the item was just created (the game's RenderItemDelegate).</summary>
    public Action<ScrollListItem, object, bool> onRenderItem;
    /// <summary>Called with an item before it is given other data (the game's ItemBeforeReuseDelegate).</summary>
    public Action<ScrollListItem> onBeforeItemReuse;

    protected readonly Vector2 itemSize;
    readonly ScrollRect scrollRect;
    readonly GameObject itemPrefab;
    readonly List<object> datas = new List<object>();
    readonly List<ScrollListItem> items = new List<ScrollListItem>();

    protected ScrollList(ScrollRect scrollRect, GameObject itemPrefab)
    {
        this.scrollRect = scrollRect;
        this.itemPrefab = itemPrefab;
        itemSize = itemPrefab.GetComponent<RectTransform>().sizeDelta;
    }

    public int Count => datas.Count;

    public void SetDatas(IEnumerable list)
    {
        datas.Clear();
        foreach (object data in list) datas.Add(data);
        Refresh();
    }

    public void AddData(object data)
    {
        datas.Add(data);
        Refresh();
    }

    /// <summary>Top-left corner of entry i, measured from the content's top-left corner (y down).</summary>
    protected abstract Vector2 Position(int i, int count, Vector2 view);
    protected abstract Vector2 ContentSize(int count, Vector2 view);

    protected static float Span(int n, float size, float gap) => n * size + Math.Max(0, n - 1) * gap;

    void Refresh()
    {
        Rect viewRect = scrollRect.GetComponent<RectTransform>().rect;
        var view = new Vector2(viewRect.width, viewRect.height);
        RectTransform content = scrollRect.content;
        Vector2 size = ContentSize(datas.Count, view);
        content.sizeDelta = size;
        for (int i = 0; i < datas.Count; i++) {
            bool fresh = i >= items.Count;
            ScrollListItem item;
            if (fresh) {
                GameObject go = UnityEngine.Object.Instantiate(itemPrefab, content, false);
                go.SetActive(true);
                item = go.GetComponent<ScrollListItem>();
                if (item == null) item = go.AddComponent<ScrollListItem>();
                items.Add(item);
            } else {
                item = items[i];
            }
            Vector2 p = Position(i, datas.Count, view);
            item.GetComponent<RectTransform>().anchoredPosition =
                new Vector2(p.x + itemSize.x / 2 - size.x / 2, size.y / 2 - p.y - itemSize.y / 2);
            if (!fresh && ReferenceEquals(item.data, datas[i])) continue;
            if (!fresh) onBeforeItemReuse?.Invoke(item);
            item.index = i;
            item.data = datas[i];
            onRenderItem?.Invoke(item, datas[i], fresh);
        }
        for (int i = items.Count - 1; i >= datas.Count; i--) {
            UnityEngine.Object.Destroy(items[i].gameObject);
            items.RemoveAt(i);
        }
    }
}

/// <summary>A column from the top, centred across.</summary>
public class VerticalScrollList : ScrollList
{
    readonly float paddingTop, paddingBottom, gap;

    public VerticalScrollList(ScrollRect scrollRect, GameObject itemPrefab, dynamic layout) : base(scrollRect, itemPrefab)
    {
        paddingTop = layout.paddingTop;
        paddingBottom = layout.paddingBottom;
        gap = layout.gap;
    }

    protected override Vector2 Position(int i, int count, Vector2 view) =>
        new Vector2((view.x - itemSize.x) / 2, paddingTop + i * (itemSize.y + gap));

    protected override Vector2 ContentSize(int count, Vector2 view) =>
        new Vector2(view.x, paddingTop + Span(count, itemSize.y, gap) + paddingBottom);
}

/// <summary>A row from the left, centred down.</summary>
public class HorizontalScrollList : ScrollList
{
    readonly float paddingLeft, paddingRight, gap;

    public HorizontalScrollList(ScrollRect scrollRect, GameObject itemPrefab, dynamic layout) : base(scrollRect, itemPrefab)
    {
        paddingLeft = layout.paddingLeft;
        paddingRight = layout.paddingRight;
        gap = layout.gap;
    }

    protected override Vector2 Position(int i, int count, Vector2 view) =>
        new Vector2(paddingLeft + i * (itemSize.x + gap), (view.y - itemSize.y) / 2);

    protected override Vector2 ContentSize(int count, Vector2 view) =>
        new Vector2(paddingLeft + Span(count, itemSize.x, gap) + paddingRight, view.y);
}

/// <summary>
/// A grid: with a fixed column count, or as many columns as fit (FLEXIBLE), it fills rows and grows down;
/// with a fixed row count it fills columns and grows right.
/// </summary>
public class GridScrollList : ScrollList
{
    const int FixedColumnCount = 1, FixedRowCount = 2;   // the game's EGridConstraint (0 is FLEXIBLE)
    readonly float paddingLeft, paddingRight, paddingTop, paddingBottom, gapX, gapY;
    readonly int constraint, constraintCount;

    public GridScrollList(ScrollRect scrollRect, GameObject itemPrefab, dynamic layout) : base(scrollRect, itemPrefab)
    {
        paddingLeft = layout.paddingLeft;
        paddingRight = layout.paddingRight;
        paddingTop = layout.paddingTop;
        paddingBottom = layout.paddingBottom;
        gapX = layout.gapX;
        gapY = layout.gapY;
        constraint = (int)layout.constraint;
        constraintCount = Math.Max(1, (int)layout.constraintCount);
    }

    int Columns(Vector2 view) => constraint == FixedColumnCount ? constraintCount
        : Math.Max(1, (int)((view.x - paddingLeft - paddingRight + gapX) / (itemSize.x + gapX)));

    protected override Vector2 Position(int i, int count, Vector2 view)
    {
        int row, column;
        if (constraint == FixedRowCount) {
            row = i % constraintCount;
            column = i / constraintCount;
        } else {
            row = i / Columns(view);
            column = i % Columns(view);
        }
        return new Vector2(paddingLeft + column * (itemSize.x + gapX), paddingTop + row * (itemSize.y + gapY));
    }

    protected override Vector2 ContentSize(int count, Vector2 view)
    {
        if (constraint == FixedRowCount) {
            int columns = (count + constraintCount - 1) / constraintCount;
            return new Vector2(paddingLeft + Span(columns, itemSize.x, gapX) + paddingRight, view.y);
        }
        int rows = (count + Columns(view) - 1) / Columns(view);
        return new Vector2(view.x, paddingTop + Span(rows, itemSize.y, gapY) + paddingBottom);
    }
}
