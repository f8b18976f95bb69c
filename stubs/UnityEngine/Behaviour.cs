// Stand-in for Unity's Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        // Copies the enabled flag without messages (used by Instantiate before the clone is live).
        internal void SetEnabledSilently(bool value)
        {
            m_Enabled = value;
        }

        internal virtual void OnEnabledChanged()
        {
        }
    }
}
