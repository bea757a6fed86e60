/*
 * Holds the puzzle toolbox UI: a header button, a hint button, paging chevrons and a container for
 * tool items. Create loads a phone or tablet prefab from Resources, names it, parents it and
 * caches the instance in a static field. Find returns that field or refills it by searching the
 * scene by name, and OnDestroy clears it. Input is switched through a CanvasGroup that is added on
 * the first block or unblock call.
 */
using CYDAVIK.Core.V1.Settings;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.Puzzles.V1.UI
{
	/// <summary>
	/// Toolbox container behaviour.
	/// </summary>
	public class ToolBox : MonoBehaviour
	{
		private const string PREFAB_NAME = "ToolBox";
		private const string CONTAINER_NAME = "ToolBox";

		[SerializeField]
		private TextButton m_headerButton;

		[SerializeField]
		private Transform m_container;

		[SerializeField]
		private GameObject m_prevChevron;

		[SerializeField]
		private GameObject m_nextChevron;

		[SerializeField]
		private Button m_hintButton;

		private CanvasGroup m_inputBlockerCanvasGroup;
		private List<Transform> m_children = new List<Transform>();
		private static ToolBox m_cachedInstance = null;

		public TextButton headerButton {
			get {
				return m_headerButton;
			}
		}

		public Button hintButton {
			get {
				return m_hintButton;
			}
		}

		public GameObject prevChevron {
			get {
				return m_prevChevron;
			}
		}

		public GameObject nextChevron {
			get {
				return m_nextChevron;
			}
		}

		private void OnDestroy ()
		{
			m_headerButton = null;
			m_hintButton = null;
			m_prevChevron = null;
			m_nextChevron = null;
			m_container = null;
			m_children.Clear ();
			m_inputBlockerCanvasGroup = null;
			m_cachedInstance = null;
		}

		public static ToolBox Create (Transform parent)
		{
			// The prefab path is the device folder plus the prefab name: a tablet loads
			// "Tablet/ToolBox" and any other device loads "Phone/ToolBox".
			string device = "Phone/";

			if (QualityManager.GetDeviceType () == HandheldType.TABLET) {
				device = "Tablet/";
			}

			GameObject goToolBox = Instantiate (Resources.Load (device + PREFAB_NAME)) as GameObject;
			// Renaming drops the "(Clone)" suffix that Instantiate adds, so Find's GameObject.Find
			// by this name can locate the object.
			goToolBox.name = CONTAINER_NAME;
			goToolBox.transform.SetParent (parent, false);

			ToolBox toolBox = goToolBox.GetComponent<ToolBox> ();
			m_cachedInstance = toolBox;

			return toolBox;
		}

		public static ToolBox Find ()
		{
			// Unity's overloaded null check also treats a destroyed cached toolbox as missing, so
			// such a toolbox falls through to the scene search.
			if (m_cachedInstance != null) {
				return m_cachedInstance;
			}

			GameObject goToolBox = GameObject.Find (CONTAINER_NAME);

			if (goToolBox != null) {
				m_cachedInstance = goToolBox.GetComponent<ToolBox> ();
			}

			return m_cachedInstance;
		}

		public void ActivateHintButt (Button button)
		{
			button.gameObject.SetActive (true);
		}

		public void DeactivateHintButt (Button button)
		{
			button.gameObject.SetActive (false);
		}

		public void AddToContainer (Transform item)
		{
			// Passing false keeps the item's local layout values rather than its world position.
			item.SetParent (m_container, false);
			m_children.Add (item);
		}

		public void RemoveFromContainer (Transform item)
		{
			m_children.Remove (item);
			item.transform.parent = null;
		}

		public Transform GetContainer ()
		{
			return m_container;
		}

		public void SetHeaderText (string text)
		{
			m_headerButton.SetText (text);
		}

		public void BlockToolboxFromInput ()
		{
			if (m_inputBlockerCanvasGroup == null) {
				CreateInputBlocker ();
			}

			// With blocksRaycasts off, the toolbox and its children stop receiving pointer input.
			m_inputBlockerCanvasGroup.blocksRaycasts = false;
		}

		public void UnblockToolboxFromInput ()
		{
			if (m_inputBlockerCanvasGroup == null) {
				CreateInputBlocker ();
			}

			m_inputBlockerCanvasGroup.blocksRaycasts = true;
		}

		private void CreateInputBlocker ()
		{
			// The group starts with raycasts off, which Unblock then turns on; ignoreParentGroups
			// stops the settings of parent canvas groups from overriding this group.
			m_inputBlockerCanvasGroup = gameObject.AddComponent<CanvasGroup> ();
			m_inputBlockerCanvasGroup.blocksRaycasts = false;
			m_inputBlockerCanvasGroup.ignoreParentGroups = true;
			m_inputBlockerCanvasGroup.interactable = true;
		}
	}
}
