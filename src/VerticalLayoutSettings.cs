/*
 * Serializable vertical layout values: top and bottom padding and the gap between items.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class VerticalLayoutSettings
{
    public float paddingTop;
    public float paddingBottom;
    public float gap;
}
