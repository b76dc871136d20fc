/*
 * At Awake, moves listed UI transforms and can add height, but only on screens whose height to
 * width ratio is greater than 1280:720. Each UIAdapt entry gives an anchor group, a distance to
 * move and extra height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UIAdapt
{
    public AnchorPreSet uiPosition;
    public Transform transform;

    public bool enableAdaptHeight;
    public float adaptHeight;

    [Header("移动距离要大于等于零")]
    public float moveDistance = 100;
}

public class UIAutoFix : MonoBehaviour
{
    public List<UIAdapt> UIAdaptList;

    private float devHeigth = 1280f;
    private float devWidgth = 720f;
    public void Awake()
    {
        if (UIAdaptList == null || UIAdaptList.Count <= 0) return;

        // A 1080x2340 screen gives 2.17, above 1.778, so it adapts. A 750x1334 screen gives
        // 1.7787, also above, so any screen with height 1334 or width 750 is skipped.
        if (Screen.height / (float)Screen.width > devHeigth / devWidgth && Screen.height != 1334 && Screen.width != 750)
        {
            foreach (var process in UIAdaptList)
            {

                switch (process.uiPosition)
                {
                    case AnchorPreSet.TOP:
                        process.transform.position -= Vector3.up * process.moveDistance;
                        break;
                    // Moves the element away from the centre: up in world space if above, down in
                    // local space if below, and not at all at zero.
                    case AnchorPreSet.MIDDLE:
                        if (process.transform.localPosition.y > 0)
                        {
                            process.transform.position += Vector3.up * process.moveDistance;
                        }
                        else if (process.transform.localPosition.y < 0)
                        {
                            process.transform.localPosition -= Vector3.up * process.moveDistance;
                        }
                        break;
                    case AnchorPreSet.BUTTOM:
                        process.transform.position -= Vector3.up * process.moveDistance;
                        break;
                    default:
                        break;
                }

                // The target needs a RectTransform; only its height grows.
                if (process.enableAdaptHeight)
                {
                    var t = process.transform.gameObject.GetComponent<RectTransform>();
                    t.sizeDelta = new Vector2(t.sizeDelta.x, t.sizeDelta.y + process.adaptHeight);
                }
            }
        }
    }
}
