/*
 * Plays a list of rotation tweens on this transform one after another. Each tween adds its
 * targetRotation to the current local rotation. Every tween's OnComplete calls NextAnim, which
 * starts the next entry, restarts from the first entry when looping, or otherwise raises
 * OnAnimComplete.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.UI
{

    public class DoTweenRotate : MonoBehaviour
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
            public Vector3 targetRotation;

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

        private void NextAnim()
        {
            // Example with two entries and no loop: Play runs entry 0, its completion runs entry
            // 1, and the next completion finds index 2 and raises OnAnimComplete. A later Play
            // raises it again without rotating.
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
            _tweener = this.transform.DORotate(anim.targetRotation, anim.duration, RotateMode.LocalAxisAdd).SetEase(anim.ease).SetDelay(anim.delay).OnComplete(NextAnim);
        }

        private void OnDestroy()
        {
            OnAnimComplete = null;
            // Stops the running tween so that its OnComplete no longer calls NextAnim on this
            // destroyed object.
            _tweener.Kill();
        }
    }
}
