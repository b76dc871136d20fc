/*
 * Loading-screen view that adds nothing to UIView's enable and disable handling; its static
 * coroutine spins the shared progress object.
 */
using System.Collections;
using System.Collections.Generic;
using Components.UI;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : UIView
{
    public Animation m_oAnimation;
    private static GameObject m_Progress;
    private IEnumerator rotateEnumerator;
    private static bool IsEnable = false;

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    private static IEnumerator RotationAnim()
    {
        // Turns m_Progress one degree about Z each frame until IsEnable becomes false.
        while (IsEnable)
        {
            m_Progress.transform.Rotate(0f, 0f, 1);
            yield return 0;
        }

        yield return 0;
    }
}
