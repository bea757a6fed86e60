/*
 * Builds and runs a full-size overlay that fades in, holds, fades out and then destroys itself.
 * Create adds the GameObject under a parent and can copy timing, colors and callbacks from a
 * Parameters object. Initialize starts the fade-in, and its completion starts a coroutine that
 * waits the stay time, plus until Ready if readiness was required, before fading out. Events fire
 * after fade-in, just before fade-out and after fade-out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace CYDAVIK.Assessments.V1.UI {

	public class FadeTransition : MonoBehaviour {

		[SerializeField]	protected Color m_myInColor;
		[SerializeField]	protected Color m_myOutColor;
		[SerializeField]	protected float m_myFadeInDuration;
		[SerializeField]	protected float m_myFadeOutDuration;
		[SerializeField]	protected float m_myStayDuration;

		public event Action m_OnFadeOutComplete;
		public event Action m_OnFadeReady;
		public event Action m_OnFadeInComplete;

		private bool _ready = true;

		public class Parameters {
			public Color m_inColor;
			public Color m_outColor;
			public float m_fadeInDuration;
			public float m_fadeOutDuration;
			public float m_stayDuration;
			public Action m_fadeInDoneCallback;
			public Action m_readyCallback;
			public Action m_fadeOutDoneCallback;
			public bool m_requireReady;
		}

		/// <summary>
		/// The as cast reads only a Parameters instance; any other non-null object becomes null,
		/// and the field reads that follow then throw NullReferenceException.
		/// </summary>
		public static FadeTransition Create(Transform parent, object parameters = null) {
			var _empty = new GameObject("FadeTransition");
			var _rect = _empty.AddComponent<RectTransform>();
			var _group = _empty.AddComponent<CanvasGroup>();
			var _img = _empty.AddComponent<Image>();

			// Anchors at the parent's corners make the image stretch with the parent's size.
			_img.rectTransform.anchorMin = new Vector2(0, 0);
			_img.rectTransform.anchorMax = new Vector2(1, 1);

			// CanvasGroup is added before this component because Awake runs inside AddComponent
			// and reads the CanvasGroup right away.
			var _panel = _empty.AddComponent<FadeTransition>();
			_empty.transform.SetParent(parent, false);
			// As the last sibling, it is drawn above the parent's other UI children.
			_empty.transform.SetAsLastSibling();

			if (parameters != null) {
				var _params = parameters as Parameters;
				_panel.m_myInColor = _params.m_inColor;
				_panel.m_myOutColor = _params.m_outColor;
				_panel.m_myFadeInDuration = _params.m_fadeInDuration;
				_panel.m_myFadeOutDuration = _params.m_fadeOutDuration;
				_panel.m_myStayDuration = _params.m_stayDuration;

				if (_params.m_fadeInDoneCallback != null) {
					_panel.m_OnFadeInComplete += _params.m_fadeInDoneCallback;
				}

				if (_params.m_fadeOutDoneCallback != null) {
					_panel.m_OnFadeOutComplete += _params.m_fadeOutDoneCallback;
				}

				if (_params.m_readyCallback != null) {
					_panel.m_OnFadeReady += _params.m_readyCallback;
				}

				// When m_requireReady is set, the fade-out waits after the stay time until Ready
				// is called. Otherwise _ready starts true and the fade-out follows the stay
				// directly.
				if (_params.m_requireReady) {
					_panel._ready = false;
				}
			}

			// The fades change only the CanvasGroup alpha, not this image color.
			_img.color = _panel.m_myInColor;

			return _panel;
		}

		private void Awake() {
			// Alpha 0 keeps the panel invisible until AnimateIn runs, while blocksRaycasts stops
			// clicks from reaching the UI beneath it.
			GetComponent<CanvasGroup>().blocksRaycasts = true;
			GetComponent<CanvasGroup>().interactable = false;
			GetComponent<CanvasGroup>().alpha = 0f;
		}

		public void Initialize() {
			AnimateIn();
		}

		private void DestroyPanel() {
			m_OnFadeOutComplete = null;
			m_OnFadeReady = null;
			m_OnFadeInComplete = null;
			UnityEngine.Object.Destroy(this.gameObject);
		}

		private IEnumerator WaitToFadeOut() {

			yield return new WaitForSeconds(m_myStayDuration);

			while (!_ready) {
				yield return null;
			}

			if (m_OnFadeReady != null) {
				m_OnFadeReady();
			}

			AnimateOut();
		}

		private void AnimationInDone() {

			if (m_OnFadeInComplete != null) {
				m_OnFadeInComplete();
			}

			// The coroutine is started by its name as a string, so renaming WaitToFadeOut also
			// requires changing this string.
			StartCoroutine("WaitToFadeOut");
		}

		private void AnimationOutDone() {
			if (m_OnFadeOutComplete != null) {
				m_OnFadeOutComplete();
			}

			// Clearing the handlers and destroying the GameObject limits each panel to a single
			// fade cycle.
			DestroyPanel();
		}

		public virtual void AnimateIn() {
			this.GetComponent<CanvasGroup>().DOFade(1f, m_myFadeInDuration).OnComplete(AnimationInDone);
		}

		public virtual void AnimateOut() {

			this.GetComponent<CanvasGroup>().DOFade(0f, m_myFadeOutDuration).OnComplete(AnimationOutDone);

		}

		public virtual void Ready() {
			_ready = true;
		}
	}
}
