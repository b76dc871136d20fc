/*
 * Serializable grid layout values: padding on four sides, horizontal and vertical gaps, and a
 * constraint whose count applies unless it is flexible.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class GridLayoutSettings
{
    public float paddingLeft;
    public float paddingRight;
    public float paddingTop;
    public float paddingBottom;
    public float gapX;
    public float gapY;
    public EGridConstraint constraint;
	[Header("Work When [Constraint != EGridConstraint.FLEXIBLE]")]
	public int constraintCount = 2;
}
