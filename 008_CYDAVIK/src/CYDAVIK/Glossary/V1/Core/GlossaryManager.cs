/*
 * Turns a glossary payload into JsonGlossary data and builds a panel from it. Create instantiates
 * the panel prefab under "Canvas", and Initialize adds one cell per word with its label, its
 * bundle picture and a click handler that plays the word's sound from the content CDN. The static
 * m_uiPrefabs must be set before Create is called, and m_instance points at the most recently
 * initialized panel. The panel stays inactive until PlayShowAnimation; PlayHideAnimation and
 * OnCloseClicked scale it shut and deactivate it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Glossary.V1.JSON;
using CYDAVIK.Glossary.V1.Payload;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Glossary.V1.Core
{
	/// <summary>
	/// The book's glossary panel: one cell per word with its picture; tapping a cell plays the
	/// word's sound. The panel starts hidden and scales open and closed.
	/// </summary>
	public class GlossaryManager : MonoBehaviour
	{
		public const string INSTANCE_NAME = "GlossaryPanel";
		private const string CONTENT_NAME = "Content";

		public static GlossaryUIPrefabs m_uiPrefabs;
		public static GlossaryManager m_instance;

		private readonly List<GameObject> m_cells = new List<GameObject> ();

		public static void ClearUiPrefabs ()
		{
			m_uiPrefabs.ClearPrefabs ();
		}

		public static JsonGlossary ParsePayloadToData (GetGlossaryInfoPayload p_payload)
		{
			// A null payload or a null word list gives a glossary with an empty Words array, so
			// the panel gets no cells.
			List<JsonGlossaryWord> words = new List<JsonGlossaryWord> ();
			if (p_payload != null && p_payload.words != null)
			{
				foreach (GetGlossaryInfoPayload.GlossaryWordInfo info in p_payload.words)
				{
					words.Add (new JsonGlossaryWord { Word = info.word, Definition = info.definition, Image = info.image, Sound = info.sound });
				}
			}
			return new JsonGlossary { Words = words.ToArray () };
		}

		/// <summary>
		/// Builds the panel under the "Canvas" object; pictures come from the glossary bundle.
		/// </summary>
		public static GlossaryManager Create (UnityEngine.AssetBundle p_bundle, JsonGlossary p_glossary)
		{
			// m_uiPrefabs must already hold the panel prefab when this runs.
			GameObject go = Instantiate (m_uiPrefabs.m_uiGlossaryPanel) as GameObject;
			GameObject canvas = GameObject.Find ("Canvas");
			// Without a "Canvas" object the panel stays at the scene root. Passing false to
			// SetParent keeps the prefab's local layout values.
			if (canvas != null)
			{
				go.transform.SetParent (canvas.transform, false);
			}
			go.name = INSTANCE_NAME;
			GlossaryManager manager = go.GetComponent<GlossaryManager> ();
			// Adds the component when the prefab does not carry one.
			if (manager == null)
			{
				manager = go.AddComponent<GlossaryManager> ();
			}
			manager.Initialize (p_bundle, p_glossary);
			// Deactivated only after Initialize, so the cells are built first and the panel starts
			// hidden.
			go.SetActive (false);
			return manager;
		}

		private void Initialize (UnityEngine.AssetBundle p_bundle, JsonGlossary p_glossary)
		{
			m_instance = this;
			// Cells go under the child "Content" when it exists, otherwise directly under the
			// panel.
			Transform content = transform.Find (CONTENT_NAME);
			if (content == null)
			{
				content = transform;
			}
			foreach (JsonGlossaryWord word in p_glossary.Words)
			{
				GameObject cell = Instantiate (m_uiPrefabs.m_uiGlossaryCell) as GameObject;
				cell.transform.SetParent (content, false);
				cell.name = word.Word;
				Text label = cell.GetComponentInChildren<Text> ();
				if (label != null)
				{
					label.text = word.Word;
				}
				RawImage picture = cell.GetComponentInChildren<RawImage> ();
				// A missing bundle, image name or RawImage leaves the cell's picture unset.
				if (picture != null && p_bundle != null && !string.IsNullOrEmpty (word.Image))
				{
					picture.texture = p_bundle.LoadAsset<Texture> (word.Image);
				}
				Button button = cell.GetComponentInChildren<Button> ();
				if (button != null && !string.IsNullOrEmpty (word.Sound))
				{
					// Copying the sound into a local gives each listener its own word's value.
					string sound = word.Sound;
					button.onClick.AddListener (() => PlayWord (sound));
				}
				m_cells.Add (cell);
			}
		}

		/// <summary>
		/// Sounds are paths under the content CDN.
		/// </summary>
		private void PlayWord (string p_sound)
		{
			// The sound path is appended to the CDN root as it is, so it must be relative to that
			// root.
			string url = WebServicesWrapper.instance.GetDomainWithKey (ServicesWrapperBase.DomainKey.CdnContentRootUrl) + p_sound;
			UnityAudioPlayerController.instance.PlaySound (url, url);
		}

		public void PlayShowAnimation ()
		{
			gameObject.SetActive (true);
			// Killing the tweens without completing them stops a running hide tween before its
			// OnComplete can deactivate the panel again.
			transform.DOKill (false);
			// Starting at a Y scale of 0 makes the panel grow open from flat over 0.4 seconds.
			transform.localScale = new Vector3 (1, 0, 1);
			transform.DOScaleY (1, 0.4f);
		}

		/// <summary>
		/// Shrinks the panel, then deactivates it.
		/// </summary>
		public void PlayHideAnimation ()
		{
			transform.DOKill (false);
			// Deactivation waits until the 0.1-second shrink has finished.
			transform.DOScaleY (0, 0.1f).OnComplete (() => gameObject.SetActive (false));
		}

		public void OnCloseClicked ()
		{
			if (gameObject.activeSelf)
			{
				PlayHideAnimation ();
			}
		}

		private void OnDestroy ()
		{
			// Clears the static reference only while it still points at this panel, so a newer
			// panel stays reachable.
			if (m_instance == this)
			{
				m_instance = null;
			}
		}
	}
}
