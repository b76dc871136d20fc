/*
 * Serializable horizontal layout values: left and right padding and the gap between items.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class HorizontalLayoutSettings
{
    public float paddingLeft;
    public float paddingRight;
    public float gap;
}
