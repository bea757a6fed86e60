/*
 * Plays a list of scale tweens on this transform in order, chaining each one through OnComplete
 * into NextAnim. After the last entry it either loops from the first or raises OnAnimComplete.
 * Targets are absolute scales, so each loop pass replays the same values.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.UI
{
    
    public class DoTweenScale : MonoBehaviour
    {
        [SerializeField]
        private bool _startOnLoad;

        [SerializeField]
        private bool _loop;

        [SerializeField]
        public AnimParams[] _anims;

        public event Action OnAnimComplete;



        private void Start()
        {
            if (_startOnLoad)
            {
                NextAnim();
            }
        }

        public void Play()
        {
            NextAnim();
        }

        [Serializable]
        public class AnimParams
        {
            [SerializeField]
            public Vector3 targetScale;

            [SerializeField]
            public float duration;

            [SerializeField]
            public Ease ease;

            [SerializeField]
            public float delay;
        }

        AnimParams _anim;

        int _animIndex;

        Tweener _tweener;

        /// <summary>
        /// The index advances after each tween starts, so it points at the entry to play next.
        /// Reaching the array length either resets it to zero or ends the sequence.
        /// </summary>
        private void NextAnim()
        {
            if (_animIndex >= _anims.Length)
            {
                if (_loop)
                {
                    _animIndex = 0;
                }
                else
                {
                    if (OnAnimComplete != null)
                    {
                        OnAnimComplete();
                    }
                    return;
                }
            }
            AnimParams anim = _anims[_animIndex];
            DoAnim(anim);
            _animIndex++;
        }

        protected void DoAnim(AnimParams anim)
        {
            _tweener = this.transform.DOScale(anim.targetScale, anim.duration).SetEase(anim.ease).SetDelay(anim.delay).OnComplete(NextAnim);
        }

        private void OnDestroy()
        {
            // Drops subscribers and kills the current tween so its completion no longer drives
            // NextAnim.
            OnAnimComplete = null;
            _tweener.Kill();
        }

    }
}
