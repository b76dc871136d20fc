/*
 * Spins the attached UI element clockwise at rotateSpeed degrees per second, one step per physics
 * update.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Rotate : MonoBehaviour
{
    public float rotateSpeed = 200f;
    private RectTransform rectComponent;
    private Image imageComp;
    private bool up = false;
    private static Rotate mInstance;

    void Start()
    {
        mInstance = this;
        rectComponent = GetComponent<RectTransform>();
        imageComp = rectComponent.GetComponent<Image>();
    }

    void FixedUpdate()
    {
        RotateClockwise();
    }

    private static IEnumerator Rotation()
    {
        float rotateAmout = mInstance.rotateSpeed * Time.deltaTime;
        mInstance.rectComponent.Rotate(0f, 0f, rotateAmout);
        yield return false;
    }

    private void RotateClockwise()
    {
        // Time.deltaTime inside FixedUpdate gives the fixed step, so at 0.02 s with the default
        // speed of 200 each step turns 4 degrees.
        float rotateAmout = rotateSpeed * Time.deltaTime;
        // A negative Z angle turns the element clockwise on screen.
        rectComponent.Rotate(0f, 0f, -rotateAmout);
    }
}
