/*
 * Wraps a motion controller so callers can place the avatar or move it with a per-move arrival
 * callback. Init picks the controller by category through the resolver and routes its MoveComplete
 * here. The two-argument overload also resolves and sets up the GAF resource loader for this
 * GameObject. Init must run before SetPosition or MoveTo.
 */
using System;
using UnityEngine;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2.Core
{
    public class LearningPathAvatar : MonoBehaviour, ILearningPathAvatar
    {
        [Inject] private IAvatarMotionControllerResolver _mcResolver;

        private const bool SHOW_DEBUG_CHARACTER_IMAGE = false;
        private IAvatarMotionController _motionController;
        private AvatarNavPoint _navTarget;

        private Action _avatarArrivedCallback;

        private bool _once = true;

        public void Init(string motionControllerCategory)
        {
            _motionController = _mcResolver.Resolve(gameObject, motionControllerCategory);
            _motionController.MoveComplete = AvatarMoveCompleteCallback;
        }

        public void Init(string motionControllerCategory, IContainer container)
        {
            Init(motionControllerCategory);

            IGafAvatarResourceLoader resourceLoader = container.Resolve<IGafAvatarResourceLoader>(gameObject);
            resourceLoader.setUp();
        }

        public void SetPosition(Vector3 position)
        {
            _motionController.SetPosition(position);
        }

        public void MoveTo( Vector3 position, Action avatarArrivedCallback)
        {
            // Only one arrival callback is kept; a new MoveTo replaces the previous one, which
            // then never fires.
            _avatarArrivedCallback = avatarArrivedCallback;
            _motionController.MoveTo(position);
        }

        private void AvatarMoveCompleteCallback()
        {
            // Clearing before invoking matters, because the callback may call MoveTo at once;
            // clearing afterwards would wipe the callback that call just stored.
            Action callback = _avatarArrivedCallback;
            _avatarArrivedCallback = null;

            if (callback != null)
            {
                callback();
            }
        }


        private void OnAvatarArrivedAtDestination(AvatarNavPoint destination)
        {
            _motionController.IsMoving = false;
        }
    }
}
