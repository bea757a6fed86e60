using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Holds the view prototypes of the scene as its child objects, each named after its
    /// prototype id (for example "19" and "-19").
    /// </summary>
    public class ProtoViewFactory : MonoBehaviour
    {
        private static ProtoViewFactory m_instance;

        public static ProtoViewFactory instance
        {
            get { return m_instance; }
        }

        private void Awake()
        {
            m_instance = this;
        }

        /// <summary>
        /// Null when no prototype has that id.
        /// </summary>
        public GameObject GetProtoById(int id)
        {
            var proto = transform.Find(id.ToString());
            return proto != null ? proto.gameObject : null;
        }
    }
}
