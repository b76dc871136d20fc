/*
 * Wraps an AnimalBase in a Unity component so its setup is serialized with the object and its run
 * follows the component's lifecycle. The first read of Animal creates the AnimalBase if needed and
 * links it back to this component; Start installs the current action, enabling calls Restore and
 * disabling calls Pause. Subclasses override init and SetCurrentAction to cache their targets and
 * supply a default action that maps a float factor to a property.
 */
using System;
using UnityEngine;

namespace Components.Animal
{
    [Serializable]
    public class AnimalMonoBehaviour : MonoBehaviour
    {
        public AnimalBase m_oAnimal;

        /// <summary>
        /// Fills only what is missing: a null AnimalBase is replaced with a new one, and a missing
        /// back reference is set to this component.
        /// </summary>
        protected virtual void init()
        {
            // 如果animal是空的，初始化一个空的
            if (this.m_oAnimal == null)
            {
                this.m_oAnimal = new AnimalBase();
            }

            // 如果animal的工作mono是空的，设置为当前组件
            if (this.m_oAnimal.m_oBehaviour == null)
            {
                this.m_oAnimal.m_oBehaviour = this;
            }
        }

        public AnimalBase Animal
        {
            get {
                if (this.m_oAnimal == null || this.m_oAnimal.m_oBehaviour == null)
                {
                    this.init();
                }
                return this.m_oAnimal;
            }
        }

        protected virtual void Start()
        {
            this.SetCurrentAction();
            this.Animal.OnEnable();
        }

        /// <summary>
        /// Unity calls this before Start on an active component, so Restore reaches the AnimalBase
        /// before Start installs its action.
        /// </summary>
        private void OnEnable()
        {
            this.Animal.Restore();
        }

        private void OnDisable()
        {
            this.Animal.Pause();
        }

        public virtual AnimalBase OnStartAction()
        {
            
            if (this.gameObject != null)
                this.gameObject.SetActive(true);
            return this.Animal;
        }

        /// <summary>
        /// None leaves the object alone; DestoryAnimation removes only this component, not the
        /// GameObject.
        /// </summary>
        public virtual AnimalBase OnCompleteAction()
        {
            switch(this.Animal.m_eCompleteAction)
            {
                case PlayEndAction.Disable:
                    this.gameObject.SetActive(false);
                    break;
                case PlayEndAction.Destory:
                    UnityEngine.Object.Destroy(this.gameObject);
                    break;
                case PlayEndAction.DestoryAnimation:
                    UnityEngine.Object.Destroy(this);
                    break;
            }
            return this.Animal;
        }

        public AnimalBase SetEasing(Components.Easing.Ease ease)
        {
            return this.Animal.SetEasing(ease);
        }

        public AnimalBase SetDelay(float delay)
        {
            return this.Animal.SetDelay(delay);
        }

        public virtual AnimalBase SetBeforeAction(System.Action action, bool reset = false)
        {
            return this.Animal.SetBeforeAction(action, reset);
        }

        public virtual AnimalBase SetAfterAction(System.Action action, bool reset = false)
        {
            return this.Animal.SetAfterAction(action, reset);
        }

        public virtual AnimalBase SetCurrentAction(System.Action<float> action = null, bool reset = false)
        {
            return this.Animal.SetCurrentAction(action, reset);
        }

        public virtual AnimalBase SetAllFlag(bool reversal = false, bool loop = false, bool back = false)
        {
            return this.Animal.SetAllFlag(reversal, loop, back);
        }
    }
}
