/*
 * Keeps one hidden, scene-persistent object whose component invokes two combined callback lists:
 * one from Update every frame and one from a coroutine that resumes each frame. Callers add and
 * remove DriveUpdater delegates for either list through AddAction and RemoveAction, and
 * GetInstance creates the object on first use.
 */
using System.Collections;
using UnityEngine;

namespace Components.Animal
{
    public class AnimalDriveComponent : MonoBehaviour
    {
        DriveUpdater _updateDrive;

        DriveUpdater _enumeratorDrive ;
        private static AnimalDriveComponent _instance = null;

        private static readonly object _instanceLock = new object();
        /// <summary>
        /// Delegates are combined, not deduplicated, so adding one twice runs it twice per frame.
        /// </summary>
        public void AddAction(DriveUpdater driveAction, UpdaterTypeEnum driveEnum = UpdaterTypeEnum.Update)
        {
            switch (driveEnum)
            {
                case UpdaterTypeEnum.Update:
                    if (null == _updateDrive)
                    {
                        _updateDrive = driveAction;
                    }
                    else
                    {
                        _updateDrive += driveAction;
                    }
                    break;
                case UpdaterTypeEnum.Coroutine:
                    if (null == _enumeratorDrive)
                    {
                        _enumeratorDrive = driveAction;
                    }
                    else
                    {
                        _enumeratorDrive += driveAction;
                    }
                    break;
                default:
                    break;
            }

        }
        
        /// <summary>
        /// Removal matches by target and method, so a freshly created OnUpdate delegate still
        /// removes an earlier one. Only the last matching entry is removed, and an absent delegate
        /// leaves the list unchanged.
        /// </summary>
        public void RemoveAction(DriveUpdater driveAction, UpdaterTypeEnum driveEnum = UpdaterTypeEnum.Update)
        {
            switch(driveEnum){
                case UpdaterTypeEnum.Update:
                    if (null != _updateDrive)
                    {
                        _updateDrive -= driveAction;
                    }
                    break;
                case UpdaterTypeEnum.Coroutine:
                    if (null != _enumeratorDrive)
                    {
                        _enumeratorDrive -= driveAction;
                    }
                    break;
                default:
                    break;
            }
        }

        void Update()
        {
            if (null != _updateDrive)
            {
                // The return values are ignored; for a multicast list only the last one would be
                // returned anyway.
                _updateDrive();
            }
        }

        IEnumerator Updater()
        {
            while (true)
            {
                if (null != _enumeratorDrive)
                {
                    _enumeratorDrive();
                }
                // Yielding 0 resumes the loop on the next frame, so the coroutine list also runs
                // once per frame while the component is enabled.
                yield return 0;
            }
        }

        void OnEnable()
        {
            StartCoroutine(Updater());
        }

        void OnDisable()
        {
            // This stops the loop, and OnEnable starts a new one, so coroutine callbacks pause
            // while the component is disabled.
            StopAllCoroutines();
        }

        public static AnimalDriveComponent GetInstance()
        {
            if (null != _instance)
            {
                return _instance;
            }

            // Double-checked lock: the outer check skips locking once the instance exists, and the
            // inner one avoids creating two objects.
            lock (_instanceLock)
            {
                if (null == _instance)
                {
                    GameObject obj = new GameObject()
                    {
                        name = "~AnimationDrive"
                    };
                    _instance = (AnimalDriveComponent)obj.AddComponent(typeof(AnimalDriveComponent));
                    obj.isStatic = true;
                    // Keeps the object through scene loads, while the hide flags keep it out of
                    // the hierarchy, uneditable and unsaved.
                    DontDestroyOnLoad(_instance);
                    obj.hideFlags = HideFlags.HideInHierarchy | HideFlags.NotEditable | HideFlags.DontSave;
                }
                return _instance;
            }
        }

    }
}
