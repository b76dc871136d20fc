/*
 * Turns pointer input on a model into camera control. A press is tracked only while raycasts are
 * allowed and the camera is in PREVIEW, and horizontal movement then rotates the camera. A release
 * ends a drag by returning the camera to PREVIEW; a press that never became a drag asks the camera
 * to find the object under the pointer.
 */
using Components.Contexts;
using Components.Utilities;
using UnityEngine;

public class ModeControl : MonoBehaviour
{
    public CameraViews m_oCameraViews;//摄像机
    private Vector2 m_v2StartPosition = Vector2.zero;//记录触点坐标

    [TargetBuildFlags]public TargetBuildFlags m_BuildTarget;

    private float m_fTime = 0f;
    private bool m_bIsDrag = false;
    private CameraControl m_oCameraControl;
    private float m_fMoveOffset = 0f;
    private bool m_bIsPress = false;
    
    void Awake()
    {
        m_oCameraControl = Camera.main.GetComponent<CameraControl>();
    }

    void OnMouseDown()
    {
        if (!ApplicationContext.m_bIsBlocksRaycasts)
        {
            return;
        }

        if (m_oCameraControl.WorkStatus != WorkStatus.PREVIEW || !ApplicationContext.m_bIsBlocksRaycasts)
        {
            return;
        }
        //记录触点坐标
        m_v2StartPosition = CommonUtil.GetInputPosition();
        m_bIsDrag = false;
        m_fMoveOffset = 0f;
        // The press time and accumulated offset decide in OnMouseDrag whether the press becomes a
        // drag.
        m_fTime = Time.time;
        m_bIsPress = true;
    }

    void OnMouseDrag()
    {
        if (!m_bIsPress || !ApplicationContext.m_bIsBlocksRaycasts)
        {
            return;
        }
        //方向
        var position = CommonUtil.GetInputPosition();
        var sub = position.x - m_v2StartPosition.x;
        m_fMoveOffset += sub;
        m_v2StartPosition = position;

        // A press becomes a drag once the summed horizontal movement exceeds 5 pixels or it has
        // lasted over 0.3 s; moves of 3 then -9 sum to -6 and count.
        if (Mathf.Abs(m_fMoveOffset) > 5 || Time.time - m_fTime > 0.3f)
        {
            m_bIsDrag = true;
            m_oCameraControl.WorkStatus = WorkStatus.CHANGING;
        }

        // Rotation follows every step, even before the drag threshold, at 0.2 per pixel, so a
        // 10-pixel move rotates by 2.
        m_oCameraControl.RotateAngle(sub * 0.2f);
    }

    void OnMouseUp()
    {
        // The press is cleared before the raycast check, so a blocked release still ends it, and
        // a blocked release of a drag still returns the camera to PREVIEW.
        m_bIsPress = false;
        if (!ApplicationContext.m_bIsBlocksRaycasts && !m_bIsDrag)
        {
            return;
        }

        if (m_bIsDrag)
        {
            m_oCameraControl.WorkStatus = WorkStatus.PREVIEW;
            m_oCameraControl.Angle = 0.001f;
        }
        else
        {
            // A press that never became a drag counts as a tap and is tested for an object hit.
            if (m_oCameraControl.WorkStatus == WorkStatus.PREVIEW)
            {
                //检测点击物体
                m_oCameraControl.ObjectFind(CommonUtil.GetInputPosition());
            }
        }
    }
}

//摄像机视图
[System.Serializable]
public class CameraViews : Components.Serializable.SerializableDictionary<string, PositionIte> {}
public class TargetBuildFlagsAttribute : PropertyAttribute {}
