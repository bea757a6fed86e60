/*
 * A toggle tied to one LineContainer: switching it shows or hides that container and passes the
 * new value to OnAllToggleSelected listeners. Create instantiates the prefab under a parent, and
 * Initialize then links the container, circle colour and label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace CYDAVIK.PA.V1.UI
{
	public class ToggleLineContainer : MonoBehaviour {

		public static readonly string PREFAB_NAME = "ToggleLineContainer";

		public delegate void AllToggleSelectedDelegate(bool value);
		public event AllToggleSelectedDelegate OnAllToggleSelected;

		[SerializeField] private Text m_toggleText;
		[SerializeField] private Image m_toggleCircle;

		private LineContainer m_lineContainer;
		private Toggle m_toggle;

		// Use this for initialization
		void Awake () {
			m_toggle = GetComponent<Toggle>();
		}
		
		public void Initialize(LineContainer lineContainer, Color circleColor, string assessmentToggleText) {
			m_lineContainer = lineContainer;
			m_toggleCircle.color = circleColor;
			m_toggleText.text = assessmentToggleText;
			// Each Initialize call adds another listener, and m_toggle must already be set by
			// Awake.
			m_toggle.onValueChanged.AddListener(OnValueChange);
		}

		public static ToggleLineContainer Create(Transform parent) {
			GameObject toggle = GameObject.Instantiate<GameObject>(ResultGraph.LoadFromResources(PREFAB_NAME));
			ToggleLineContainer toggleLineContainer = toggle.GetComponent<ToggleLineContainer>();

			toggle.transform.SetParent(parent, false);

			return toggleLineContainer;
		}

		private void OnValueChange(bool value) {
			// The container's visibility follows the toggle value, and the event is raised after
			// it changes.
			m_lineContainer.gameObject.SetActive(value);
			if(OnAllToggleSelected != null) OnAllToggleSelected(value);
		}
	}
}
