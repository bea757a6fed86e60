/*
 * Moves an avatar with a DOTween tween and mirrors its state into Animator parameters. MoveTo
 * derives a heading and a duration from the offset, sets the IsMoving and Heading parameters, and
 * tweens the transform at a constant speed. MoveComplete is invoked two end-of-frame waits after
 * the tween ends. SetPosition cancels any tween and places the transform directly.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;

namespace CYDAVIK.LearningPath.V2.Core
{
    public class AnimatorMotionController : MonoBehaviour, IAvatarMotionController
    {
        private Animator _animator;

        private bool _isMoving;
        private int _heading;

        /// <summary>
        /// Parameter names are hashed once, so each setter avoids a string lookup.
        /// </summary>
        private readonly int _anim_hash_bool_isMoving = Animator.StringToHash("IsMoving");
        private readonly int _anim_hash_int_heading = Animator.StringToHash("Heading");

        public Action MoveComplete {get; set;}

        #region Properties

        public bool IsMoving
        {
            get { return _isMoving; }
            set
            {
                _isMoving = value;
                _animator.SetBool(_anim_hash_bool_isMoving, _isMoving);
            }

        }

        public int Heading
        {
            get { return _heading; }
            set
            {
                _heading = value;
                _animator.SetInteger(_anim_hash_int_heading, _heading);
            }
        }

        #endregion

        public void SetPosition(Vector3 position)
        {
            // Killing the tween without completing it skips its OnComplete, so no MoveComplete
            // follows a teleport.
            transform.DOKill();
            IsMoving = false;
            transform.position = position;
        }

        public void MoveTo(Vector3 target)
        {

            Vector3 delta = target - transform.position;

            // Gives the direction of travel in degrees from the positive x axis, between -180 and
            // 180; moving straight up gives 90 and straight left gives 180.
            float rotZ = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;

            float pathSpeed = 120;
            float distance = delta.magnitude;
            // Speed is fixed at 120 units per second, so a 240-unit hop takes 2 seconds and a
            // zero-length hop takes no time.
            float pathTime = distance / pathSpeed;

            float startTime = Time.time;

            // The cast truncates toward zero, so 45.9 degrees becomes 45.
            Heading = (int)rotZ;
            IsMoving = true;

            transform.DOKill();
            transform.DOMove(target, pathTime).SetEase(Ease.Linear).OnComplete(AvatarMoveCompleteCallback);
        }

        private void AvatarMoveCompleteCallback()
        {
            StartCoroutine(DelayMoveCompleteCallback());
        }

        #region Mono and coroutines

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private IEnumerator DelayMoveCompleteCallback()
        {
            // Two end-of-frame waits delay MoveComplete past the frame in which the tween
            // finished.
            yield return new WaitForEndOfFrame();

            yield return new WaitForEndOfFrame();

            if (MoveComplete != null)
            {
                MoveComplete();                
            }
        }

        #endregion

    }
}
