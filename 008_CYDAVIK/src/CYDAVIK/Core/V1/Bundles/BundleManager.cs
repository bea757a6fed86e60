/*
 * Keeps one BundleManager that survives scene loads. Awake registers the first component and
 * destroys the GameObject of any later one. The instance getter never creates anything and stays
 * null until some Awake has run.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Bundles
{
    public class BundleManager : MonoBehaviour
    {
        private const string CONTAINER_NAME = "BundleManager";
        private static BundleManager m_instance;

        public static BundleManager instance
        {
            get
            {
                return m_instance;
            }
        }

        private void Awake()
        {
            if (m_instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                DontDestroyOnLoad(gameObject);
                m_instance = this;
            }
        }

        /// <summary>
        /// Does not check for an existing instance. A second call returns a component whose Awake
        /// has already scheduled its object for destruction.
        /// </summary>
        public static BundleManager Create()
        {
            GameObject containerObject = new GameObject(CONTAINER_NAME);

            BundleManager bundleManager = containerObject.AddComponent<BundleManager>();

            return bundleManager;

        }

    }
}
