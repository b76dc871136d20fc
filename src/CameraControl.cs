using Components.Contexts;
using Components.Utilities;
using UnityEngine;

using Components.Animal;
using Components.Serializable;
/// <summary>
/// 场景机位控制
/// </summary>
public class CameraControl : MonoBehaviour {

    /// <summary>
    /// 等待时间
    /// </summary>
    float m_fIdleTime = 1f;

    /// <summary>
    /// Target pose and field of view of the current flight; ResetCamera and GroupView fill them
    /// before UpdateAngle reads them.
    /// </summary>
    Vector3 m_v3PositionDst = Vector3.zero;
    Vector3 m_v3RotationDst = Vector3.zero;

    float m_oFieldOfViewEnd = 37.1f;

    /// <summary>
    /// Divisor in the flight-duration formula of UpdateAngle; a larger value gives shorter flights.
    /// </summary>
    float m_fSpeed = 0.8f;

    public PositionIte m_oCurrentPosition;
    float m_fTime = 0;
    ConfigData m_oConfig;

    /// <summary>
    /// View key used when ResetCamera runs with no current position.
    /// </summary>
    string m_oFirstCamera = "default";
    
    bool m_bIsDrag = false;

    CameraViews m_mViews = null;
    /// <summary>
    /// Starts the orbit at full speed.
    /// </summary>
    private void Awake() {
        Angle = m_fMaxRotateAngle;
    }
    /// <summary>
    /// Orbit speed in degrees per second; FixedUpdate raises it by 0.1 per step back up to
    /// m_fMaxRotateAngle, so callers can lower it to slow the orbit for a while.
    /// </summary>
    public float Angle {
        get;
        set;
    }
    public void SetCameraPosition(PositionIte position = null) {
        m_oCurrentPosition = position;
    }

    CustomAnimal m_oModeAnimal;

    /// 最大旋转角度
    float m_fMaxRotateAngle = 20f;
    /// <summary>
    /// Lazily fetched from this object; UpdateAngle needs it to play flights.
    /// </summary>
    public CustomAnimal ModeAnimal {
        get {
            if (null == m_oModeAnimal) {
                m_oModeAnimal = gameObject.GetComponent<CustomAnimal>();
            }
            return m_oModeAnimal;
        }
    }

    WorkStatus m_eWorkStatus = WorkStatus.PREPARE;

    /// <summary>
    /// 动作序列
    /// </summary>
    private AnimalSequence m_oAnimalSequence = new AnimalSequence();
    public WorkStatus WorkStatus {
        get {
            return m_eWorkStatus;
        }
        set {
            m_eWorkStatus = value;
        }
    }

    /// <summary>
    /// Assigning views snaps the camera at once, without animation.
    /// </summary>
    public CameraViews Views {
        get {
            return m_mViews;
        }
        set {
            m_mViews = value;
            ResetCamera(true);
        }
    }

    float m_fMoveOffset = 0;

    public void RotateAngle(float angle) {
        Vector3 center = new Vector3(0, transform.position.y, 0);
        transform.RotateAround(center, Vector3.up, angle);
    }

    /// <summary>
    /// With immediately, the pose and field of view are applied in one step; otherwise the flight
    /// ends in PREVIEW.
    /// </summary>
    public void ResetCamera(bool immediately = false) {
        if (null == m_oCurrentPosition) {
            if (null == m_mViews || !m_mViews.ContainsKey(m_oFirstCamera)) {
                return;
            }
            m_oCurrentPosition = m_mViews[m_oFirstCamera];
        }

        m_v3PositionDst = m_oCurrentPosition.position;
        m_oFieldOfViewEnd = m_oCurrentPosition.view;
        m_v3RotationDst = m_oCurrentPosition.rotation;
        if (immediately) {
            transform.rotation = Quaternion.Euler(m_v3RotationDst);
            transform.position = m_v3PositionDst;

            Camera.main.fieldOfView = m_oFieldOfViewEnd;
            return;
        }

        UpdateAngle(true);
    }
 
    /// <summary>
    /// Does nothing unless previewing; only the first hit whose name is a view key is used.
    /// </summary>
    public void ObjectFind(Vector2 position) {
        if (this.WorkStatus != WorkStatus.PREVIEW) {
            return;
        }

        var overObject = CommonUtil.GetOverGameObject(gameObject, position);
        foreach (var go in overObject) {
            if (m_mViews.ContainsKey(go.gameObject.name)) {
                GroupView(go.gameObject);
                break;
            }
        }
    }

    public void GroupView(GameObject obj) {
        ECSManager ecs = ApplicationContext.Instance.CurrentECS as ECSManager;
        // Saves the live pose into the current position, so a later ResetCamera flies back here;
        // m_oCurrentPosition must be non-null.
        m_oCurrentPosition.position = transform.position;
        m_oCurrentPosition.view = Camera.main.fieldOfView;
        m_oCurrentPosition.rotation = transform.eulerAngles;
        
        m_v3PositionDst = m_mViews[obj.gameObject.name].position;
        m_oFieldOfViewEnd = m_mViews[obj.gameObject.name].view + ecs.GetFieldOfViewDeviation();
        m_v3RotationDst = m_mViews[obj.gameObject.name].rotation;

        UpdateAngle();
        GameView.GetGameUI()?.ShowItems(obj);
        GameView.GetGameUI()?.HideGroupProgress();
        GameView.GetGameUI()?.CompleteGroupHide();
    }

    /// <summary>
    /// Ignored while CHARTLETING, so a running chartlet is not disturbed.
    /// </summary>
    public void UpdateAngle(bool reset = false) {
        if (this.WorkStatus == WorkStatus.CHARTLETING) {
            return;
        }
        Quaternion rotationBegin = transform.rotation;
        Quaternion rotationEnd = Quaternion.Euler(m_v3RotationDst);
        float angle = Quaternion.Angle(rotationBegin, rotationEnd);

        var center = (m_v3PositionDst + transform.position) / 2;
        // The pivot sits on the vertical axis at the lower of the two heights.
        center = new Vector3(0, Mathf.Min(m_v3PositionDst.y, transform.position.y), 0);

        // Offsets from the pivot, so that Vector3.Slerp swings the camera around the axis instead
        // of moving it in a straight line.
        var start = transform.position - center;
        var end = m_v3PositionDst - center;

        float distance = Vector3.Distance(m_v3PositionDst, transform.position);
        // Duration is the larger of distance and turn costs; for example, distance 10 gives
        // 10/0.8/18 ≈ 0.69 and 45 degrees gives 45/0.8/100 ≈ 0.56.
        float t1 = distance / m_fSpeed / 18f;
        float t2 = angle / m_fSpeed / 100f;

        float time = Mathf.Max(t1, t2);
        // Short flights are stretched and long ones shortened: 0.69 becomes 1.04, and the result
        // is then kept within 0.3 to 2 seconds.
        if (time < 0.8f) {
            time *= 1.5f;
        } else if (time > 1.5f) {
            time *= 0.7f;
        }

        time = Mathf.Min(Mathf.Max(time, 0.3f), 2.0f);
        
        float fieldOfViewBegin = Camera.main.fieldOfView;
        if (0 == time) {
            return;
        }

        // CHANGING stops ObjectFind and orbiting until the after action sets PREVIEW (reset) or
        // CHARTLET.
        this.WorkStatus = WorkStatus.CHANGING;
        ModeAnimal.m_oAnimal.m_fTotalTime = time;
        ModeAnimal.SetCurrentAction((v) => {
            transform.rotation = Quaternion.Slerp(rotationBegin, rotationEnd, v);
            transform.position = Vector3.Slerp(start, end, v);
            transform.position += center;

            Camera.main.fieldOfView = Mathf.Lerp(fieldOfViewBegin, m_oFieldOfViewEnd, v);
        }, true).SetAfterAction(() => {
            if (reset) {
                this.WorkStatus = WorkStatus.PREVIEW;
            } else {
                this.WorkStatus = WorkStatus.CHARTLET;
            }

            ECSManager.GetManager()?.SetItemsNumberActive(true);
            Angle = m_fMaxRotateAngle;
        }, true);

        // The sequence is cleared first so only this flight plays.
        m_oAnimalSequence.Reset();
        m_oAnimalSequence.Append(ModeAnimal.m_oAnimal);
        m_oAnimalSequence.Play();
    }

    bool m_bIsStopCamera;
    /// <summary>
    /// The orbit runs only in PREVIEW or COMPLETE and only when not stopped; zoom works in every
    /// status.
    /// </summary>
    private void FixedUpdate() {
        if (!m_bIsStopCamera) {
            if (m_eWorkStatus == WorkStatus.PREVIEW || m_eWorkStatus == WorkStatus.COMPLETE) {
                if (Angle < m_fMaxRotateAngle) {
                    Angle += 0.1f;
                }

                Vector3 center = new Vector3(0, transform.position.y, 0);
                // Here Time.deltaTime is the fixed step, so Angle is in degrees per second.
                transform.RotateAround(center, Vector3.up, Angle * Time.deltaTime);
            }
        }

        // Each wheel step changes the field of view by 2 within 20 to 60. The orthographic size
        // moves by 0.5 and can end at 20.5 or 0.5, because the check runs before the change.
        if (Input.GetAxis("Mouse ScrollWheel") < 0) {
            Camera.main.fieldOfView += 2;
            Camera.main.fieldOfView = Camera.main.fieldOfView >= 60 ? 60 : Camera.main.fieldOfView;

            if (Camera.main.orthographicSize <= 20) {
                Camera.main.orthographicSize += 0.5f;
            }
        }

        if (Input.GetAxis("Mouse ScrollWheel") > 0) {
            Camera.main.fieldOfView -= 2;
            Camera.main.fieldOfView = Camera.main.fieldOfView <= 20 ? 20 : Camera.main.fieldOfView;

            if (Camera.main.orthographicSize >= 1) {
                Camera.main.orthographicSize -= 0.5f;
            }
        }


        // Pinch needs at least two touches; only the first two are read.
        if (Input.touchCount <= 1) {
            return;
        }

        Touch touch1 = Input.GetTouch(0);
        Touch touch2 = Input.GetTouch(1);

        // 第二点刚开始接触屏幕, 只记录，不做处理
        if (touch2.phase == TouchPhase.Began) {
            oldTouch2 = touch2;
            oldTouch1 = touch1;
            return;
        }

        // 跟踪两点的移动距离
        float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
        float currentDistance = Vector2.Distance(touch1.position, touch2.position);

        // Only the sign of the change counts: fingers moving apart zoom in by one fixed step,
        // whatever the distance.
        float offValue = currentDistance - oldDistance;
        if (offValue < 0) {
            Camera.main.fieldOfView += 2;
            Camera.main.fieldOfView = Camera.main.fieldOfView >= 60 ? 60 : Camera.main.fieldOfView;

            if (Camera.main.orthographicSize <= 20) {
                Camera.main.orthographicSize += 0.5f;
            }
        }

        if (offValue > 0) {
            Camera.main.fieldOfView -= 2;
            Camera.main.fieldOfView = Camera.main.fieldOfView <= 20 ? 20 : Camera.main.fieldOfView;

            if (Camera.main.orthographicSize >= 1) {
                Camera.main.orthographicSize -= 0.5f;
            }
        }

        // Kept so the next step compares against this one.
        oldTouch1 = touch1;
        oldTouch2 = touch2;
    }


    Touch oldTouch1;
    Touch oldTouch2;


    /// <summary>
    /// Pauses only the orbit.
    /// </summary>
    public void StopCamera() {
        m_bIsStopCamera = true;
    }

    public void ContinueCameca() {
        m_bIsStopCamera = false;
    }

    public void ZoomIn() {
        
    }

    public void ZoomOut() {
        
    }
}
/// <summary>
/// A saved viewpoint: position, Euler rotation in degrees and field of view.
/// </summary>
[System.Serializable]
public class PositionIte {
    public SerializableVector3 position;
    public SerializableVector3 rotation;
    public float view;
    public string name;

    public PositionIte(Vector3 pos, Vector3 rota, float v, string n) {
        position = pos;
        rotation = rota;
        view = v;
        name = n;
    }
}
