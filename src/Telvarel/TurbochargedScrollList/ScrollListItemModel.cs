/*
 * Pairs a list data object with a width and height that can be changed, both set at first from a
 * default size's x and y.
 */
using UnityEngine;

namespace Telvarel.TurbochargedScrollList
{
    public class ScrollListItemModel
    {
        public readonly object data;

        public float height;
        public float width;
        public ScrollListItemModel(object data, Vector2 defaultSize)
        {
            this.data = data;
            this.width = defaultSize.x;
            this.height = defaultSize.y;
        }
    }
}
