/*
 * A component set up in the Inspector that, on the first GetList call, builds one
 * HorizontalScrollList from its required ScrollRect, item prefab and horizontal layout, and
 * returns that same instance afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(ScrollRect))]
public class TurbochargedHorizontalScrollList : MonoBehaviour
{
    public GameObject itemPrefab;
    public HorizontalLayoutSettings layout;

    HorizontalScrollList _list = null;
    public HorizontalScrollList GetList()
    {
        if (_list == null)
        {
            _list = new HorizontalScrollList(GetComponent<ScrollRect>(), itemPrefab, layout);
        }

        return _list;
    }
}
