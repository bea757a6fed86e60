/*
 * Plays a sequence of color tweens on one UI Image with DOTween. Start or Play calls NextAnim,
 * which tweens to the current list entry and advances the index. Each tween's completion calls
 * NextAnim again, so the entries run back to back. At the end of the list it either restarts from
 * the first entry or raises OnAnimComplete.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Assessments.V1.UI {
	/// <summary>
	/// Animate between colors using DOTween
	/// </summary>
	public class DoTweenColor : MonoBehaviour {
		public event Action OnAnimComplete;

		[SerializeField] private bool _startOnLoad;
		[SerializeField] private bool _loop;

		[SerializeField]
		private Image _targetImage;

		[Serializable]
		public class AnimParams {
			[SerializeField] public Color targetColor;
			[SerializeField] public float duration;
			[SerializeField] public Ease ease;
			[SerializeField] public float delay;
		}

		[SerializeField] private AnimParams[] _anims; //array of AnimParams to be tweened

		private AnimParams _anim;
		private int _animIndex;
		private Tweener _tweener;

		private void Start() {
			if (_targetImage == null) {
				Debug.LogWarning("ColorTweener - no image set");
				return;
			}

			if (_startOnLoad) {
				NextAnim();
			}
		}

		public void Play() {
			NextAnim();
		}

		private void NextAnim() {
			// Looping resets the index to zero, so the chain keeps running. Without looping, the
			// event fires and no further tween is started.
			if (_animIndex >= _anims.Length) {
				if (_loop) {
					_animIndex = 0;
				} else {
					if (OnAnimComplete != null) { OnAnimComplete(); }

					return;
				}
			}

			AnimParams _pass = _anims[_animIndex];
			DoAnim(_pass);

			_animIndex++;
		}

		protected void DoAnim(AnimParams anim) {
			// OnComplete hands control back to NextAnim, which links each entry to the next.
			_tweener = _targetImage.DOColor(anim.targetColor, anim.duration)
				.SetEase(anim.ease)
				.SetDelay(anim.delay)
				.OnComplete(NextAnim);
		}

		private void OnDestroy() {
			_anim = null;
			OnAnimComplete = null;

			_tweener.Kill();
			_tweener = null;
			
			Destroy(_targetImage);
			_targetImage = null;
		}
	}
}
