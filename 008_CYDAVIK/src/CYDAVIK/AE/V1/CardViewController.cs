/*
 * Moves a question card through its time on screen with DOTween sequences. Setup parents the view
 * and caches its RectTransform and CanvasGroup, which every animation method uses, so Setup must
 * run first. It leaves the card off to the right, shrunk, faded and not interactive. AnimateIn
 * slides the card to the centre and, when the fade ends, enables input, marks a card active on the
 * question panel, and raises CardEnabled and then CardAnimInDone. AnimateOut slides it left and
 * raises CardAnimOutDone, while AnimateOutToEndPosition destroys the card when its slide ends.
 */
using System;
using CYDAVIK.Assessments.V1.Core;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;
using DG.Tweening;

namespace CYDAVIK.AE.V1
{
	public class CardViewController : ASMTViewController<ICardView>, ICardViewController
	{

		[Inject] private IQuestionPanelViewController _questionPanelViewController;

		private RectTransform _rectTransform;
		private CanvasGroup _canvasGroup;

		public event Action CardEnabled;
		public event Action CardAnimOutDone;
		public event Action CardAnimInDone;

		public CardViewController()
		{

		}

		public GameObject ViewObject
		{
			get { return View.GameObject; }
		}

		public void Setup(Transform parent)
		{
			View.Transform.SetParent(parent, false);


			_rectTransform = View.GameObject.GetComponent<RectTransform>();
			_canvasGroup = View.GameObject.GetComponent<CanvasGroup>();

			SetInitialPosition();
			DisablePanel();
		}

		public void SetParent(Transform parent)
		{
			View.Transform.SetParent(parent, false);
		}

		public void AddQuestion(string questionPrefabName)
		{
			GameObject temp;
			// Loads the prefab from Resources at "Questions/<name>"; the container stays hidden
			// and not interactive until EnablePanel shows it.
			temp = UnityEngine.Object.Instantiate(Resources.Load("Questions/" + questionPrefabName), Vector3.zero, Quaternion.identity) as GameObject;
			temp.name = questionPrefabName;
			temp.transform.SetParent(View.QuestionContainer, false);
			View.QuestionContainer.GetComponent<CanvasGroup>().alpha = 0.0f;
			View.QuestionContainer.GetComponent<CanvasGroup>().interactable = false;
		}

		public void AnimateInToStartPostion(float startTime)
		{
			Sequence s = DOTween.Sequence();
			s.Insert(startTime, _rectTransform.DOAnchorPos3D(new Vector3(855, 0, 0), 0.2f));
			s.Play();
		}

		public void AnimateOutToEndPosition(float startTime)
		{
			Sequence s = DOTween.Sequence();
			s.Insert(startTime, _rectTransform.DOAnchorPos3D(new Vector3(-880, 0, 0), 0.2f).OnComplete(OnAnimateToEnd));
			s.Play();
		}

		private void OnAnimateToEnd()
		{
			UnityEngine.Object.Destroy(View.GameObject);
		}

		/// <summary>
		/// With the default 0.25 s delay, the slide runs from 0.25 to 0.75 s and the scale pop to
		/// 1.05 runs from 0.75 to 0.95 s. The card settles at 1.0 s, when the fade to full opacity
		/// also ends and AnimateInDone runs.
		/// </summary>
		public void AnimateIn(float delay = 0.25f)
		{
			Sequence s = DOTween.Sequence();
			s.Insert(delay, _rectTransform.DOAnchorPos3D(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InOutExpo));
			s.Insert(delay + 0.5f, _rectTransform.DOScale(new Vector3(1.05f, 1.05f, 1), 0.2f));
			s.Insert(delay + 0.7f, _rectTransform.DOScale(new Vector3(1, 1, 1), 0.05f));
			s.Insert(delay + 0.5f, _canvasGroup.DOFade(1f, 0.25f).OnComplete(AnimateInDone));
			s.Play();
		}

		/// <summary>
		/// Returns the card to the scale and 0.3 opacity that SetInitialPosition uses, then slides
		/// it to x = -855 from 0.25 s to 0.75 s. The GameObject is kept.
		/// </summary>
		public virtual void AnimateOut()
		{
			Sequence s = DOTween.Sequence();

			s.Insert(0, _rectTransform.DOScale(new Vector3(1.05f, 1.05f, 1), 0.05f));
			s.Insert(0 + 0.05f, _rectTransform.DOScale(new Vector3(0.9f, 0.85f, 1), 0.2f));
			s.Insert(0, _canvasGroup.DOFade(0.3f, 0.25f));
			s.Insert(0 + 0.25f, _rectTransform.DOAnchorPos3D(new Vector3(-855, 0, 0), 0.5f).SetEase(Ease.InOutExpo).OnComplete(AnimateOutDone));
			s.Play();
		}

		/// <summary>
		/// Clears the panel's active flag and turns off raycasts and interaction on the card and
		/// its question container.
		/// </summary>
		private void DisablePanel()
		{
			_questionPanelViewController.IsAnyCardActive = false;
			View.QuestionContainer.GetComponent<CanvasGroup>().interactable = false;
			View.GameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
			View.GameObject.GetComponent<CanvasGroup>().interactable = false;
		}

		private void EnablePanel()
		{
            _questionPanelViewController.IsAnyCardActive = true;
            _questionPanelViewController.FadeIn();
            View.QuestionContainer.GetComponent<CanvasGroup>().alpha = 1.0f;
            View.QuestionContainer.GetComponent<CanvasGroup>().interactable = true;
            View.GameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            View.GameObject.GetComponent<CanvasGroup>().interactable = true;
            CardEnabledEvent();
        }

		private void AnimateInDone()
		{
            EnablePanel();
			CardAnimInDoneEvent();
		}

		private void AnimateOutDone()
		{
            CardAnimOutDoneEvent();
		}

		private void SetInitialPosition()
		{
			_canvasGroup.alpha = 0.3f;
			_rectTransform.localPosition = new Vector3(880f, 0, 0);
			_rectTransform.localScale = new Vector3(0.9f, 0.85f, 1);
		}

		protected void CardEnabledEvent()
		{
			if (this.CardEnabled != null)
			{
				this.CardEnabled.Invoke();
			}
		}

		protected void CardAnimOutDoneEvent()
		{
			if (this.CardAnimOutDone != null)
			{
				this.CardAnimOutDone.Invoke();
			}
		}

		protected void CardAnimInDoneEvent()
		{
			if (this.CardAnimInDone != null)
			{
				this.CardAnimInDone.Invoke();
			}
		}
	}

}
