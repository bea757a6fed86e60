using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
    /// <summary>
    /// The hint that shows the child where to put the pencil next: it moves to the given dot and
    /// shows itself.
    /// </summary>
    public class ToolViewHelper : MonoBehaviour
    {
        private static ToolViewHelper m_instance;

        public static ToolViewHelper instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType<ToolViewHelper>();
                    if (m_instance == null)
                    {
                        m_instance = new GameObject("ToolViewHelper").AddComponent<ToolViewHelper>();
                    }
                }
                return m_instance;
            }
        }

        private void Awake()
        {
            m_instance = this;
        }

        public void SetNewToolHelperPosition(Vector3 position)
        {
            transform.position = position;
            gameObject.SetActive(true);
        }
    }
}
