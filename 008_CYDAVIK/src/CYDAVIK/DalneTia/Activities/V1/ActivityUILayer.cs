/*
 * Extends UILayer with an Inspector-assigned transform exposed read-only as levelSelectorHolder.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using UnityEngine;
    using UnityEngine.UI;

	using CYDAVIK.Core.V1.UI;

    public class ActivityUILayer : UILayer
    {
        [SerializeField]
        private Transform m_levelSelectorHolder;

        public Transform levelSelectorHolder { get { return m_levelSelectorHolder; } }
    }
}
