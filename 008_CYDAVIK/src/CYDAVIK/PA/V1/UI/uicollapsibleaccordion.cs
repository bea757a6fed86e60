/*
 * A collapsible section whose toggle drives a Collapsed or Expanded state. Setting the state syncs
 * the toggle and rotates the chevron, to 0 degrees when collapsed and 270 degrees around z when
 * expanded. It also shows or hides every child except the first sibling and the ignored objects.
 * OnStateChange is raised only when the state actually changes. Awake fills the ignore list and
 * hooks the toggle, and OnEnable reapplies the state taken from the toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace CYDAVIK.PA.V1.UI {
    [RequireComponent(typeof(RectTransform))]
    public class UICollapsibleAccordion : MonoBehaviour {

        public enum State { Collapsed, Expanded };

        [SerializeField]
        private GameObject m_chevron;

        [SerializeField]
        private Toggle m_hitArea;

        [SerializeField]
        private State m_currentState = State.Expanded;
        public State currentState
        {
            get
            {
                return m_currentState;
            }
            // All visuals are reapplied even when the value is unchanged, so assigning the current
            // state refreshes the children.
            set
            {
                var invokeStateChange = false;

                if (m_currentState != value)
                {
                    invokeStateChange = true;
                }

                m_currentState = value;

                // If this flips the toggle, its listener re-enters this setter with the same
                // state. The nested call no longer counts as a change, so the event is raised only
                // once, by the outer call.
                m_hitArea.isOn = m_currentState == State.Expanded;

                m_chevron.GetComponent<RectTransform>().localRotation = m_currentState == State.Collapsed ? Quaternion.Euler(Vector3.zero) : Quaternion.Euler(new Vector3(0, 0, 270));

                foreach (Transform child in transform)
                {
                    // The first child is skipped, so it stays as it is in both states.
                    if (child.GetSiblingIndex() == 0)
                    {
                        continue;
                    }

                    // Ignored objects keep whatever active state they already have.
                    if (m_ignoreGameObjectsList.Contains(child.gameObject))
                    {
                        continue;
                    }

                    child.gameObject.SetActive(m_currentState == State.Expanded ? true : false);
                }

                if (invokeStateChange && OnStateChange != null)
                {
                    OnStateChange(m_currentState);
                }
            }
        }

        [SerializeField]
        private GameObject[] m_ignoreGameObjects;

        List<GameObject> m_ignoreGameObjectsList = new List<GameObject>();
        
        public delegate void StateChangeDelegate(State state);
        public event StateChangeDelegate OnStateChange;

        protected void Awake()
        {
            if (m_hitArea == null)
            {
                // m_chevron must be assigned when no hit area is, or this throws.
                m_hitArea = m_chevron.GetComponent<Toggle>();

            }

            // The serialized array must not be null, or Awake throws here. It is listed before the
            // toggle is set, because setting it can call the state setter, which skips these.
            for (int i = 0; i < m_ignoreGameObjects.Length; i++)
            {
                m_ignoreGameObjectsList.Add(m_ignoreGameObjects[i]);
            }

            if (m_hitArea != null)
            {
                m_hitArea.onValueChanged.AddListener(OnValueChanged);
                m_hitArea.isOn = m_currentState == State.Expanded;
            }
        }


        public void OnValueChanged(bool state)
        {
            currentState = state ? State.Expanded : State.Collapsed;
        }

        /// <summary>
        /// Awake has already run on this object, so the toggle shows the serialized state, and this
        /// call makes the children and the chevron match it whenever the object is enabled.
        /// </summary>
        protected void OnEnable()
        {

            currentState = m_hitArea.isOn ? State.Expanded : State.Collapsed;
            
        }

        /// <summary>
        /// Duplicates are skipped. A child already hidden stays hidden until something else
        /// activates it, because later state changes skip it.
        /// </summary>
        public void AddIgnoredGameObject(GameObject go)
        {
            if (!m_ignoreGameObjectsList.Contains(go))
            {
                m_ignoreGameObjectsList.Add(go);
            }
            
        }
    }
}
