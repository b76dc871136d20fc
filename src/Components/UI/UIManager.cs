using System.Collections.Generic;

namespace Components.UI
{
    /// <summary>
    /// Keeps the main view, the current view and a stack of views to return to.
    /// </summary>
    public class UIManager
    {
        private readonly Stack<UIView> m_oViews = new Stack<UIView>();
        private UIView m_oCurrentView;

        public UIView MainView { get; set; }

        /// <summary>
        /// Setting it shows that view and hides the one it replaces (Pop brings that one back).
        /// </summary>
        public UIView CurrentView
        {
            get
            {
                return m_oCurrentView;
            }
            set
            {
                if (m_oCurrentView != null && m_oCurrentView != value && !m_oCurrentView.IsDestroyed())
                {
                    m_oCurrentView.Hide();
                }
                m_oCurrentView = value;
                if (value != null)
                {
                    value.Show();
                }
            }
        }

        public void Push(UIView view)
        {
            m_oViews.Push(view);
        }

        /// <summary>
        /// The last pushed view, or the main view when none is left.
        /// </summary>
        public UIView Pop()
        {
            return m_oViews.Count > 0 ? m_oViews.Pop() : MainView;
        }
    }
}
