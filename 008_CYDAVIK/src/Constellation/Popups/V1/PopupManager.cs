/*
 * A singleton opens popups named by OpenPopupSC commands and tracks them in three lists: open
 * popups, disabled popups, and names still loading. Disabled popups are closed persistent ones
 * kept for reuse. A request for a known name that is neither loading nor open starts a coroutine.
 * It waits for scene loading to end, then reuses a matching disabled popup or has BundleStorage
 * instantiate the prefab under PopupUIContainer before opening it. Popups report closing through
 * OnPopupClose, and a navigation request closes every open popup. Popups are matched to names by
 * substring of their GameObject name.
 */
namespace Constellation.Popups.V1
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using CYDAVIK.Core.Synapse.V1;
	using CYDAVIK.DalneTia.Popups;
	using CYDAVIK.Core.V1.Scenes;
	using CYDAVIK.Assets.V2;
	using CYDAVIK.UI.V1;

	public class PopupManager : MonoBehaviour, ISynapseListener<OpenPopupSC>
	{
		private static PopupManager m_instance;
		
		private List<CYDAVIKPopUp> m_popupsOpen;
		private List<CYDAVIKPopUp> m_popupsDisabled;
		private List<string> m_popupsLoading;

		public static PopupManager Instance
		{
			get { return m_instance; }
		}
		
		public bool HasOpenPopups
		{
			get { return m_popupsOpen.Count > 0; }
		}


		//========================================================================

		private void Awake()
		{
			// The first instance wins. A later one destroys only its own component, leaving its
			// GameObject, and returns before creating lists or subscribing.
			if (m_instance != null)
			{
				Debug.LogError("PopupManager: Instance already exists. Deleting redundant script-object.");
				Destroy(this);
				return;
			}
			m_instance = this;

			m_popupsOpen = new List<CYDAVIKPopUp>();
			m_popupsDisabled = new List<CYDAVIKPopUp>();
			m_popupsLoading = new List<string>();

			Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
			Transmitter.instance.AddListener<OpenPopupSC>(HandleSC);
		}

		private void OnDestroy()
		{
			Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
			Transmitter.instance.RemoveListener<OpenPopupSC>(HandleSC);
		}

		//========================================================================

		public void HandleSC (OpenPopupSC command)
		{
			// Unity reports destroyed objects as null, so pruning them here keeps stale entries
			// from blocking a popup from reopening.
			m_popupsOpen.RemoveAll((popup => popup == null || popup.gameObject == null));
			m_popupsDisabled.RemoveAll((popup => popup == null || popup.gameObject == null));

			string inPrefabName = command.m_popup;

			if (AppPopups.POPUPS_LIST.Contains(inPrefabName))
			{
				TryToLoadPopup(command);
			}
			else
			{
				Debug.LogWarning("OpenPopupSC command  " + inPrefabName + "  was not found in app's defined popups.");
				return;
			}
		}

		private void TryToLoadPopup(OpenPopupSC command)
		{
			// A second request for a name that is loading or already open is dropped, including
			// its args.
			if (!IsPopupLoading(command.m_popup) && GetActivePopupOfType(command.m_popup) == null)
			{
				// The name is marked as loading before the coroutine starts. Each exit path
				// (missing container, load failure, ready to open) removes it again.
				m_popupsLoading.Add(command.m_popup);
				StartCoroutine(WaitForSceneLoadedThenShowPopup(command));
			}
		}

		private IEnumerator WaitForSceneLoadedThenShowPopup(OpenPopupSC command)
		{
			string prefabName = command.m_popup;
			
			if (SceneLoader.instance != null)
			{
				Debug.Log("PopupManager: Pausing until SceneLoader.instance.IsLoadingProcessActive has finished.");
				yield return new WaitUntil(() => SceneLoader.instance.IsLoadingProcessActive == false);
			}

			if (PopupUIContainer.Instance == null)
			{
				Debug.LogError("PopupManager: No UI Container for popups to parent to. Not loading popup");
				m_popupsLoading.Remove(prefabName);
				yield break;
			}

			// A disabled popup is reused when its object name contains the requested name, so no
			// new instance is loaded.
			foreach (CYDAVIKPopUp popup in m_popupsDisabled)
			{
				if (popup.name.Contains(prefabName))
				{
					OnPopupReadyToOpen(popup, prefabName, command.PopUpArgs);
					yield break;
				}
			}

			BundleStorage.instance.GetInstantiatedGameObject(prefabName,
				(bool success, GameObject instantiatedGO, AssetBundleRequest assetRequest) =>
				{
					OnGetInstantiatedGameObject(success, instantiatedGO, assetRequest, command);
				}, null, this);
		}
		
		public void OnGetInstantiatedGameObject(bool isSuccess, GameObject instantiatedGO,
			AssetBundleRequest assetRequest, OpenPopupSC command)
		{
			if ((!isSuccess) || instantiatedGO == null)
			{
				OnPopupFailedToOpen(command.m_popup,
					"Can not load object " + (assetRequest != null ? assetRequest.bundleName : "null") + "in class " +
					GetType().Name);
				return;
			}

			// Passing false keeps the prefab's local position, rotation and scale instead of its
			// world placement.
			instantiatedGO.transform.SetParent(PopupUIContainer.Instance.transform, false);

			// The popup script is searched for in children too, so it need not sit on the root
			// object.
			CYDAVIKPopUp popup = instantiatedGO.GetComponentInChildren<CYDAVIKPopUp>();
			if (popup == null)
			{
				OnPopupFailedToOpen(command.m_popup,
					"Popup instantiated but no CYDAVIKPopUp script was found on it.");
				return;
			}

			OnPopupReadyToOpen(popup, command.m_popup, command.PopUpArgs);
		}

		private void OnPopupReadyToOpen(CYDAVIKPopUp inPopup, string inPrefabName, PopUpArgs popUpArgs)
		{
			// The popup gets its name and args before OpenPopup runs. The loading mark is cleared
			// before the popup counts as open.
			inPopup.InitializePopupDetails(inPrefabName, popUpArgs);
			m_popupsLoading.Remove(inPrefabName);

			inPopup.OpenPopup();

			if (m_popupsDisabled.Contains(inPopup))
			{
				m_popupsDisabled.Remove(inPopup);
			}
			m_popupsOpen.Add(inPopup);

			// Other systems learn here that a popup has been shown.
			Transmitter.instance.Send(new PopupInstantiatedSC());
		}

		private void OnPopupFailedToOpen(string inPrefabName, string inReason)
		{
			Debug.LogError("PopupManager: " + inReason);
			m_popupsLoading.Remove(inPrefabName);
		}

		public void TryToClosePopup(string inPrefabName)
		{
			CYDAVIKPopUp popupToClose = GetActivePopupOfType(inPrefabName);
			if (popupToClose == null)
				return;

			popupToClose.ClosePopup();
		}

		public void OnPopupClose(CYDAVIKPopUp p_popup)
		{
			// Only tracked popups move between lists. Persistent ones go to the disabled list for
			// reuse, and others are simply dropped.
			if (m_popupsOpen.Contains(p_popup))
			{
				m_popupsOpen.Remove(p_popup);

				if (p_popup.IsPersistentPopup)
				{
					m_popupsDisabled.Add(p_popup);
				}
			}

			// AllPopupsDestroyedSC is sent on any close that leaves nothing open, even if the
			// closing popup was not tracked.
			if (m_popupsOpen.Count == 0)
			{
				Transmitter.instance.Send(new AllPopupsDestroyedSC());
			}
		}

		public bool IsPopupLoading(string inPopupName)
		{
			if (AppPopups.POPUPS_LIST.Contains(inPopupName) == false)
			{
				Debug.Log("PopupManager: IsPopupLoading: " + inPopupName + " is not a defined popup for this app.");
				return false;
			}

			if (m_popupsLoading.Count == 0)
			{
				return false;
			}

			if (m_popupsLoading.Contains(inPopupName))
			{
				return true;
			}

			return false;
		}

		public CYDAVIKPopUp GetActivePopupOfType(string inPopupName)
		{
			if (AppPopups.POPUPS_LIST.Contains(inPopupName) == false)
			{
				Debug.Log("PopupManager: GetActivePopupOfType: " + inPopupName + " is not a defined popup for this app.");
				return null;
			}

			if (m_popupsOpen.Count == 0)
			{
				return null;
			}

			// Returns the first open popup whose object name contains the requested name.
			foreach (CYDAVIKPopUp popup in m_popupsOpen)
			{
				if (popup.name.Contains(inPopupName))
				{
					return popup;
				}
			}

			return null;
		}

		public void HandleSC(NavigationEventRequestedSC command)
		{
			foreach (CYDAVIKPopUp popup in m_popupsOpen)
			{
				popup.ClosePopup();
			}
		}
	}
}
