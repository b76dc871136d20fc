using System.Reflection;
using Components.Contexts;
using UnityEngine;

namespace Components.UI
{
    /// <summary>
    /// The base of every view. A view is its GameObject: Show activates it, Hide deactivates it.
    /// Android's back key goes to OnNativeBack of the view on top that handles it: the last active view
    /// among the canvas's children whose OnNativeBack is its own.
    /// </summary>
    public class UIView : MonoBehaviour
    {
        private static int m_iBackFrame = -1;
        private bool m_bIsDestroyed;

        public GameObject Owner => gameObject;

        public Transform Transform => transform;

        public bool Visibility
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                if (value)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// The first view updated in a frame of a back key press hands it to the view on top, once.
        /// </summary>
        protected void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape) || m_iBackFrame == Time.frameCount)
            {
                return;
            }
            m_iBackFrame = Time.frameCount;
            UIView top = TopView();
            if (top != null)
            {
                top.OnNativeBack(ViewType.Normal);
            }
        }

        public virtual void Show(bool ignoreAnimation = false)
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide(bool ignoreAnimation = false)
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys the view's GameObject at the end of the frame; IsDestroyed is true from now on.
        /// </summary>
        public virtual void Destroy()
        {
            m_bIsDestroyed = true;
            Destroy(gameObject);
        }

        public bool IsDestroyed()
        {
            return m_bIsDestroyed || this == null;
        }

        /// <summary>
        /// Fits the view to the phone's safe area; a plain view needs nothing.
        /// </summary>
        public virtual void SaveArea()
        {
        }

        /// <summary>
        /// Android's back key, when this view is on top. A plain view does not handle it: it reaches the view beneath.
        /// </summary>
        protected virtual void OnNativeBack(ViewType viewType)
        {
        }

        private static UIView TopView()
        {
            Transform canvas = ApplicationContext.Instance.Canvas;
            if (canvas == null)
            {
                return null;
            }
            for (int i = canvas.childCount - 1; i >= 0; i--)
            {
                Transform child = canvas.GetChild(i);
                UIView view = child.gameObject.activeSelf ? child.GetComponent<UIView>() : null;
                if (view != null && view.GetType().GetMethod(nameof(OnNativeBack), BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(UIView))
                {
                    return view;
                }
            }
            return null;
        }
    }
}
