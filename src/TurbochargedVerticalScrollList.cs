/*
 * A component set up in the Inspector that, on the first GetList call, builds one
 * VerticalScrollList from its required ScrollRect, item prefab and vertical layout, and returns
 * that same instance afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(ScrollRect))]
public class TurbochargedVerticalScrollList : MonoBehaviour
{
    public GameObject itemPrefab;
    public VerticalLayoutSettings layout;

    VerticalScrollList _list = null;
    public VerticalScrollList GetList()
    {
        if (_list == null)
        {
            _list = new VerticalScrollList(GetComponent<ScrollRect>(), itemPrefab, layout);
        }

        return _list;
    }
}
