// Stands in for the Turbocharged scroll list package: the item component and the lists over a ScrollRect, with the
// constructors that the game's components call (nothing in the game gives a list data or reads one back, so they keep nothing).
using UnityEngine;
using UnityEngine.UI;

/// <summary>The component on each item a list shows.</summary>
public class ScrollListItem : MonoBehaviour
{
}

public class VerticalScrollList
{
    public VerticalScrollList(ScrollRect scrollRect, GameObject itemPrefab, object layout)
    {
    }
}

public class HorizontalScrollList
{
    public HorizontalScrollList(ScrollRect scrollRect, GameObject itemPrefab, object layout)
    {
    }
}

public class GridScrollList
{
    public GridScrollList(ScrollRect scrollRect, GameObject itemPrefab, object layout)
    {
    }
}
