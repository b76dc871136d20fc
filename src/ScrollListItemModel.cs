/*
 * Wraps an item's data object with a width and height seeded from a default size.
 */
using UnityEngine;

public class ScrollListItemModel
{
    public readonly object data;
    public float height;
    public float width;

    public ScrollListItemModel(object data, Vector2 defaultSize)
    {
        this.data = data;
        width = defaultSize.x;
        height = defaultSize.y;
    }
}
