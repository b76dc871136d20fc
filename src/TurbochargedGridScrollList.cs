/*
 * A component set up in the Inspector that, on the first GetList call, builds one GridScrollList
 * from its required ScrollRect, item prefab and grid layout, and reuses it afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(ScrollRect))]
public class TurbochargedGridScrollList : MonoBehaviour
{
    public GameObject itemPrefab;
    public GridLayoutSettings layout;

    GridScrollList _list = null;
    public GridScrollList GetList()
    {
        if (_list == null)
        {
            _list = new GridScrollList(GetComponent<ScrollRect>(), itemPrefab, layout);
        }

        return _list;
    }
}
