// Stands in for the Turbocharged scroll list package: the item component and the lists over a ScrollRect, with the
// constructors that the game's components call (nothing in the game gives a list data, so they hold only what they are built with).
using UnityEngine;
using UnityEngine.UI;

/// <summary>The component on each item a list shows.</summary>
public class ScrollListItem : MonoBehaviour
{
}

/// <summary>A list of item prefabs in a ScrollRect's content; the layout is the game's settings object.</summary>
public abstract class ScrollList
{
    protected readonly ScrollRect scrollRect;
    protected readonly GameObject itemPrefab;
    protected readonly object layout;

    protected ScrollList(ScrollRect scrollRect, GameObject itemPrefab, object layout)
    {
        this.scrollRect = scrollRect;
        this.itemPrefab = itemPrefab;
        this.layout = layout;
    }
}

public class VerticalScrollList : ScrollList
{
    public VerticalScrollList(ScrollRect scrollRect, GameObject itemPrefab, object layout) : base(scrollRect, itemPrefab, layout) { }
}

public class HorizontalScrollList : ScrollList
{
    public HorizontalScrollList(ScrollRect scrollRect, GameObject itemPrefab, object layout) : base(scrollRect, itemPrefab, layout) { }
}

public class GridScrollList : ScrollList
{
    public GridScrollList(ScrollRect scrollRect, GameObject itemPrefab, object layout) : base(scrollRect, itemPrefab, layout) { }
}
