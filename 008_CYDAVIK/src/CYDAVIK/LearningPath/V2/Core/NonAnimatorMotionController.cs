/*
 * Moves an avatar by tweening its transform and turning it toward the direction of travel, without
 * driving any Animator parameters; IsMoving and Heading are only stored values. MoveTo tweens the
 * position at a constant speed and rotates the transform around z toward the target. MoveComplete
 * is invoked two end-of-frame waits after the position tween ends. SetPosition cancels tweens and
 * places the transform directly.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;

namespace CYDAVIK.LearningPath.V2.Core
{
    public class NonAnimatorMotionController : MonoBehaviour, IAvatarMotionController
    {
        private Animator _animator;

        private bool _isMoving;
        private int _heading;

        public Action MoveComplete { get; set; }

        #region Properties

        public bool IsMoving
        {
            get { return _isMoving; }
            set { _isMoving = value; }

        }

        public int Heading
        {
            get { return _heading; }
            set { _heading = value; }
        }

        #endregion

        public void SetPosition(Vector3 position)
        {
            this.transform.DOKill();
            this.IsMoving = false;
            this.transform.position = position;
        }

        public void MoveTo(Vector3 target)
        {
            Vector3 delta = target - this.transform.position;
            float rotZ = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;

            float pathSpeed = 120;
            float distance = delta.magnitude;
            // At 120 units per second, a 60-unit hop lasts 0.5 seconds.
            float pathTime = distance / pathSpeed;

            float startTime = Time.time;

            this.Heading = (int)rotZ;
            this.IsMoving = true;

            // Killing earlier tweens keeps an older move's OnComplete from also firing
            // MoveComplete.
            this.transform.DOKill();
            this.transform.DOMove(target, pathTime).SetEase(Ease.Linear).OnComplete(AvatarMoveCompleteCallback);

            // now for rotation
            // Rotate to face the target:
            delta.Normalize();
            float rotZ2 = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
            // The turn ends 0.1 seconds before the move does, for example after 0.4 s of a 0.5 s
            // hop, so the avatar faces the target before it arrives.
            this.transform.DORotate(new Vector3(0, 0, rotZ2), pathTime - 0.1f);
        }

        private void AvatarMoveCompleteCallback()
        {
            StartCoroutine(DelayMoveCompleteCallback());
        }

        #region Coroutines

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
