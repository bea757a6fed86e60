/*
 * Moves its own transform through a serialized list of local positions with DOTween. Each tween's
 * completion is chained to the next entry. At the end of the list it either loops back to the
 * first entry or raises OnAnimComplete.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.UI {
	public class DoTweenMove : MonoBehaviour {
		public event Action OnAnimComplete;

		[SerializeField] private bool _startOnLoad;
		[SerializeField] private bool _loop;
		[SerializeField] private bool _delta;

		[Serializable]
		public class AnimParams {
			[SerializeField] public Vector3 targetPos;
			[SerializeField] public float duration;
			[SerializeField] public Ease ease;
			[SerializeField] public float delay;
		}

		[SerializeField]
		public AnimParams[] _anims; //array of AnimParams to be tweened

		private AnimParams _anim;
		private int _animIndex;
		private Tweener _tweener;

		private void Start() {
			if (_startOnLoad) {
				NextAnim();
			}
		}

		public void Play() {
			NextAnim();
		}

		private void NextAnim() {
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
			Vector3 target = anim.targetPos;
			// With _delta set, targetPos is an offset added to the position at the moment the step
			// starts. For example, from local (2,0,0) an offset of (1,0,0) tweens to (3,0,0), and
			// each later step or loop adds from wherever the object then sits.
			if (_delta) {
				target += transform.localPosition;
			}

			_tweener = transform.DOLocalMove(target, anim.duration).SetEase(anim.ease).SetDelay(anim.delay).OnComplete(NextAnim);
		}

		private void OnDestroy() {
			OnAnimComplete = null;
			_tweener.Kill();
		}
	}
}
