/*
 * Raises onUpdate once per frame from LateUpdate, which runs after every Update, but only while it
 * has subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class ScrollListAdapter : MonoBehaviour
{
    public event Action onUpdate;

    void LateUpdate()
    {
        if (null != onUpdate)
            onUpdate();
    }
}
