/*
 * Runs a timed, eased animation as a per-frame state machine driven by the shared
 * AnimalDriveComponent. Play records the start time, sets the phase to BEFORE and registers
 * OnUpdate with the drive. Each frame, OnUpdate then steps through BEFORE, DELAY, CURRENT and
 * AFTER, feeding eased progress to the current-action callbacks. Pause, Restore and Stop only
 * change m_oStatus, which OnUpdate checks first. While paused, OnUpdate shifts the start time so
 * that elapsed time holds still. On completion OnUpdate unregisters itself, and the loop and back
 * flags decide whether Reset starts another run.
 */
using System;
using Components.Easing;
using Components.Execution;
using UnityEngine;

namespace Components.Animal
{
    /// <summary>
    /// Signature of the per-frame callbacks the drive invokes; the drive discards the returned
    /// value, and OnUpdate always returns true.
    /// </summary>
    public delegate bool DriveUpdater();

    [Serializable]//!!!使用这种继承的结构,之前游戏逻辑进来初始化有卡住的情况,所以采用了统一的componentsindrive，将逻辑返回了重写的update模式
    public class AnimalBase
    {
        public AnimalDriveComponent AnimalDrive { get; set; }

        private WorkStatus m_oStatus = WorkStatus.STOP;
        #region 动画参数
        
        /// <summary>
        /// Start of the current phase, not of the whole animation: Play sets it, it is reset on
        /// leaving DELAY and CURRENT, and it moves forward on every paused frame.
        /// </summary>
        [HideInInspector]
        public float m_fStartTime;
        public bool m_bIsAutoPlay = true;
        public PlayEndAction m_eCompleteAction;
        public Ease m_oAnimalEase;
        public float m_fActionDelayTime;
        public float m_fTotalTime;
        public bool m_bIsLoop;
        public bool m_bIsBack;
        public bool m_bIsReversal;
        public AnimalMonoBehaviour m_oBehaviour;
        #endregion
        #region 动作参数

        /// <summary>
        /// Elapsed fraction of the CURRENT phase, clamped to 0..1; it is only updated while a
        /// current-action callback is set.
        /// </summary>
        private float m_fProgress;
        private ActionStatus m_oActionSta;
        private float m_fTimeOffset;
        private Action m_aOnBefore;
        private Action m_aOnAfter;
        private Action<float> m_aOnCurrent;
        /// <summary>
        /// Tracks which leg of a back-and-forth run is playing; it is flipped each time the AFTER
        /// phase finishes with m_bIsBack set.
        /// </summary>
        private bool m_bHasBack;
        private bool m_bIsReplay;

        private bool m_bisInit = true;
        #endregion

        #region unity function

        /// <summary>
        /// init is not called directly but scheduled through Executors, so AnimalDrive can still be
        /// null right after construction until that runs or Play calls init.
        /// </summary>
        public AnimalBase()
        {
            Executors.RunAsync(() =>
            {
                Executors.RunOnMainThread(() =>
                {
                    init();
                }, true);
            });
        }

        public void OnEnable()
        {
            if (m_bIsAutoPlay)
            {
                Play();
            }
        }
        public void OnDisable()
        {
            Stop();
        }

        #endregion

        #region 状态变换

        public void init()
        {
            AnimalDrive = AnimalDriveComponent.GetInstance();
            m_bisInit = true;
        }
        public void Register()
        {
            if (null != AnimalDrive)
            {
                AnimalDrive.AddAction(OnUpdate,UpdaterTypeEnum.Update);
            }
        }
        public void UnRegister()
        {
            if (null != AnimalDrive)
            {
                AnimalDrive.RemoveAction(OnUpdate,UpdaterTypeEnum.Update);
            }
        }

        /// <summary>
        /// 重新播放
        /// </summary>
        public void RePlay()
        {
            Reset();
        }
        /// <summary>
        /// 播放
        /// </summary>
        public void Play()
        {
            if (m_bisInit)
            {
                init();
            }
            // A non-positive total time makes Play do nothing, which also keeps the progress
            // division in OnUpdate from dividing by zero.
            if (m_fTotalTime > 0)
            {
                m_fProgress = 0;
                m_oStatus = WorkStatus.START;
                m_fStartTime = Time.time;
                m_oActionSta = ActionStatus.BEFORE;
                // Unregistering first keeps OnUpdate registered once when Play is called while
                // running, such as a manual Play followed by the auto-play of Start.
                UnRegister();
                Register();
            }
        }
        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            // Saves how far into the current phase the animation is. OnUpdate keeps the start time
            // at now minus this offset, so Restore continues from the same point. Example: paused
            // 1.5s into CURRENT and resumed 4s later, progress picks up at 1.5s.
            m_fTimeOffset = Time.time - m_fStartTime;
            m_oStatus = WorkStatus.PAUSE;
        }
        /// <summary>
        /// 恢复
        /// </summary>
        public void Restore()
        {
            m_oStatus = WorkStatus.START;
        }
        /// <summary>
        /// 结束
        /// </summary>
        public void Stop()
        {
            m_oStatus = WorkStatus.STOP;
            UnRegister();
        }
        /// <summary>
        /// 重置动作并开启动作
        /// </summary>
        public void Reset()
        {
            // Stop followed by Play restarts from BEFORE with a fresh start time and a single
            // registration; loops and back runs restart the same way.
            Stop();
            Play();
        }

        public AnimalBase SetEasing(Ease ease)
        {
            m_oAnimalEase = ease;
            return this;
        }

        public AnimalBase SetDelay(float delay)
        {
            m_fActionDelayTime = delay;
            return this;
        }
        #endregion

        #region 行为方法

        public virtual AnimalBase OnStartAction()
        {
            if (m_oBehaviour != null)
            {
                m_oBehaviour?.OnStartAction();
            }
            return this;
        }

        public virtual AnimalBase OnCompleteAction()
        {
            m_oBehaviour?.OnCompleteAction();
            // Delegate lists are immutable, so removing OnUpdate during the drive's own invocation
            // does not cut off the current frame's call list. A following Reset adds OnUpdate back
            // for the next frame.
            AnimalDrive.RemoveAction(OnUpdate,UpdaterTypeEnum.Update);
            return this;
        }

        public bool OnUpdate()
        {
            if (m_oStatus == WorkStatus.PAUSE)
            {
                m_fStartTime = Time.time - m_fTimeOffset;
                return true;
            }
            if (m_oStatus != WorkStatus.START)
            {
                return true;
            }
            switch (m_oActionSta)
            {
                // BEFORE lasts exactly one frame, and because m_fStartTime is not reset here, that
                // frame counts toward the delay.
                case ActionStatus.BEFORE:
                    OnStartAction();
                    if (null != m_aOnBefore)
                    {
                        m_aOnBefore();
                    }
                    m_oActionSta = ActionStatus.DELAY;
                    break;
                case ActionStatus.DELAY:
                    // Leaving DELAY resets the start time so that CURRENT measures its duration
                    // from the end of the delay.
                    if (Time.time - m_fStartTime > m_fActionDelayTime)
                    {
                        m_oActionSta = ActionStatus.CURRENT;
                        m_fStartTime = Time.time;
                    }
                    break;
                case ActionStatus.CURRENT:
                    if (null != m_aOnCurrent)
                    {
                        // Example: with a total of 2s, 0.5s into CURRENT gives 0.25, which passes
                        // through the chosen ease curve before reaching the callbacks.
                        m_fProgress = (Time.time - m_fStartTime) / m_fTotalTime;
                        m_fProgress = Mathf.Clamp01(m_fProgress);
                        var t = EasingCore.Get(m_oAnimalEase).Invoke(m_fProgress);
                        m_aOnCurrent?.Invoke(t);
                    }
                    // The frame that crosses the total time has already reported progress clamped
                    // to 1 before the phase moves on.
                    if (Time.time - m_fStartTime > m_fTotalTime)
                    {
                        m_oActionSta = ActionStatus.AFTER;
                        m_fStartTime = Time.time;
                    }
                    break;
                case ActionStatus.AFTER:
                    if (null != m_aOnAfter)
                    {
                        m_aOnAfter();
                    }
                    // OnCompleteAction unregisters OnUpdate. DONE stays only if no Reset follows,
                    // since Play sets the phase back to BEFORE.
                    OnCompleteAction();
                    m_oActionSta = ActionStatus.DONE;
                    if (m_bIsLoop)
                    {
                        // When looping with back set, m_bHasBack and m_bIsReversal flip before
                        // every restart, so the runs alternate indefinitely.
                        if (m_bIsBack)
                        {
                            m_bHasBack = !m_bHasBack;
                            m_bIsReversal = !m_bIsReversal;
                        }
                        Reset();
                    }
                    else
                    {
                        // Without looping, a back run plays twice. On the first finish m_bHasBack
                        // is false, so Reset starts the second leg, then both flags flip. On the
                        // second finish nothing restarts and the flags flip back for the next
                        // Play.
                        if (m_bIsBack)
                        {
                            if (!m_bHasBack)
                            {
                                Reset();
                            }
                            m_bHasBack = !m_bHasBack;
                            m_bIsReversal = !m_bIsReversal;
                        }
                    }
                    break;
                default:
                    break;
            }
            return true;
        }


        #endregion

        #region 动作回调方法

        /// <summary>
        /// 设置动作前事件
        /// </summary>
        public virtual AnimalBase SetBeforeAction(Action action, bool reset = false)
        {
            // With reset set, earlier handlers are cleared first, so SetBeforeAction(null, true)
            // removes them all; otherwise a null action leaves the list unchanged.
            if (reset)
            {
                //保证不会有之前的数据
                m_aOnBefore = null;
            }
            if (null == action)
            {
                return this;
            }
            if (null == m_aOnBefore)
            {
                m_aOnBefore = action;
            }
            else
            {
                m_aOnBefore += action;
            }

            return this;
        }
        /// <summary>
        /// 设置动作后事件
        /// </summary>
        public virtual AnimalBase SetAfterAction(Action action, bool reset = false)
        {
            // Follows the same rules as SetBeforeAction: reset clears, null adds nothing, and a
            // handler added twice runs twice.
            if (reset)
            {
                m_aOnAfter = null;
            }
            if (null == action)
            {
                return this;
            }
            if (null == m_aOnAfter)
            {
                m_aOnAfter = action;
            }
            else
            {
                m_aOnAfter += action;
            }

            return this;
        }
        /// <summary>
        /// 设置动作进行中事件
        /// </summary>
        public virtual AnimalBase SetCurrentAction(Action<float> action, bool reset = false)
        {
            // Handlers here receive the eased progress on each CURRENT frame and are combined the
            // same way as the before and after handlers.
            if (reset)
            {
                m_aOnCurrent = null;
            }
            if (null == action)
            {
                return this;
            }
            if (null == m_aOnCurrent)
            {
                m_aOnCurrent = action;
            }
            else
            {
                m_aOnCurrent += action;
            }

            return this;
        }

        /// <summary>
        /// All parameters default to false, so a bare call clears reversal, loop and back.
        /// </summary>
        public virtual AnimalBase SetAllFlag(bool reversal = false,bool loop = false, bool back = false)
        {
            m_bIsReversal = reversal;
            m_bIsLoop = loop;
            m_bIsBack = back;
            return this;
        }

        #endregion
    }
}
