/*
 * Drives one environment of the learning path. Init stores the environment data, sets up the next
 * and previous buttons, builds a controller for each path dot between the start and end markers,
 * and registers start, dots and end in that order as avatar nav points. _currentAvatarPointIndex
 * tracks progress, and each dot's Completed, Current or Unreachable state is derived from it. Next
 * or previous walks the avatar to an endpoint, and the arrival command dispatches the environment
 * change. Listeners added in OnViewSetup are removed in OnViewDestroy, and Init must run before
 * the handlers because they read _data.
 */
using System;
using UnityEngine;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.LearningPath.V2.Utils;
using CYDAVIK.LearningPath.V2.Core;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine.Events;

namespace CYDAVIK.LearningPath.V2
{
    public class EnvironmentViewController : LearningPathViewControllerBase<IEnvironmentView>, IEnvironmentViewController
    {
        // Inject AvatarNavigatonController as it must surive longer than the environment
        // controller as the avatar is not recreated when new environment are shown:
        [Inject] private IAvatarNavigatonController _avatarNavigatonController;
    
        [Inject] private ICommandDispatcher _commandDispatcher;
        [Inject] private IIconManager _iconManager;

        /// <summary>
        /// One controller per dot child, excluding the start and end markers; slot k holds the
        /// child at index k + 1.
        /// </summary>
        private IPathDotViewController[] _pathDots;
        private ILearningPathEnvironment _data;
        /// <summary>
        /// Index into LearningPathPoints of the avatar's point; its nav index is one higher because
        /// nav point 0 is the path start.
        /// </summary>
        private int _currentAvatarPointIndex;

        #region ILearningPathEnvironmentViewController

        public UnityEngine.Vector3 StartPosition
        {
            get
            {
                return View.PathStartWorldPosition;
            }
        }

        public UnityEngine.Vector3 EndPosition
        {
            get
            {
                return View.PathEndWorldPosition;
            }
        }

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);

            _commandDispatcher.AddListener<AvatarArrivedAtEndpointCommand>(AvatarArrivedAtEndpointHandler);
            _commandDispatcher.AddListener<ClosePrizesPopupCommand>(ClosePrizesPopupHandler);
            _commandDispatcher.AddListener<LessonCompleteCommand>(LessonCompleteHandler);
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();

            // Won't be released when view destroyed, but release icons to be sure
            // they're released in case something deterministic happens:
            _iconManager.ReleaseIcons();

            // Each listener from OnViewSetup is removed with the same handler, so the dispatcher
            // keeps no reference to this controller once the view is gone.
            _commandDispatcher.RemoveListener<AvatarArrivedAtEndpointCommand>(AvatarArrivedAtEndpointHandler);
            _commandDispatcher.RemoveListener<ClosePrizesPopupCommand>(ClosePrizesPopupHandler);
            _commandDispatcher.RemoveListener<LessonCompleteCommand>(LessonCompleteHandler);
        }

        public void Init(ILearningPathEnvironment data)
        {
            _data = data;
            _currentAvatarPointIndex = _data.UserInfo.PointIndex;

            View.CanMoveToPreviousEnvironment = _data.AllowMoveBack;
            // Next is offered only outside the last biome, when the user is past the first point
            // and at or beyond the last one; with 5 points, PointIndex 4 enables it and PointIndex
            // 3 does not.
            View.CanMoveToNextEnvironment = (_data.IsLastBiome == false) && (_data.UserInfo.PointIndex > 0) && (_data.UserInfo.PointIndex >= (_data.LearningPathPoints.Length - 1));
            View.SetNextButtonOnClick(OnNextEnvironmentClicked);
            View.SetPreviousButtonOnClick(OnPreviousEnvironmentClicked);

            // The start and end markers take two children, so 7 dot children give 5 slots.
            _pathDots = new IPathDotViewController[View.PathDotCount - 2];

            BuildPathDots();
            UpdatePathVisuals(true);
        }

        #endregion

        private void BuildPathDots()
        {
            _pathDots = new IPathDotViewController[View.PathDotCount - 2];

            // Add path start:
            _avatarNavigatonController.AddNavPoint(View.PathStartWorldPosition);

            // Covers child indexes 1 to PathDotCount - 2 and skips both markers; with 7 children
            // that is 1 to 5, stored in slots 0 to 4 and added as nav points 1 to 5 after the
            // start at 0.
            for (int i = 1; i < View.PathDotCount - 1; i++)
            {
                var dot = View.GetPathDot(i);
                var dotController = (this.CreateViewOn<IPathDotViewController>(dot));

                dotController.Index = i;

                _pathDots[i - 1] = dotController;

                _avatarNavigatonController.AddNavPoint(dotController);
            }

            // Add path end:
            _avatarNavigatonController.AddNavPoint(View.PathEndWorldPosition);
        }

        /// <summary>
        /// Used to show the current point on avatar on the path.
        /// </summary>
        protected void UpdatePathVisuals(bool showCurrentPointHighlight)
        {

            if ( _data == null ) { return; }

            // Slots past the data's point count are left untouched, except the slot right after
            // the last point in the last biome, which becomes the graduation dot.
            for (int i = 0; i < _pathDots.Length; i++)
            {
                if (i < _data.LearningPathPoints.Length)
                {
                    _pathDots[i].Init(_data.LearningPathPoints[i]);
                    _pathDots[i].SetProgressState(GetDotProgressState(i));
                }
                else
                {
                    // This is the graduation dot (diploma dot/graykun hat dot):
                    if (i == _data.LearningPathPoints.Length && _data.IsLastBiome)
                    {
                        // With 4 points the graduation dot is slot 4 and checks slot 2's
                        // IsComplete; slots 0 and 1 count as reachable outright.
                        var isReachable = (i <= 1) ? true : _pathDots[i - 2].IsComplete;

                        _pathDots[i].InitGraduationDot(isReachable);
                    }
                }
            }
        }

        private void ClosePrizesPopupHandler(ClosePrizesPopupCommand cmd)
        {
            // If on last biome and current avatar point is last then this is trigerred when closing
            // the diploma popup and so move the avatar to the last "path end" if there point should
            // be avatar position first:
            if (_data.IsLastBiome && _currentAvatarPointIndex == _data.LearningPathPoints.Length - 1)
            {
                _currentAvatarPointIndex = _data.LearningPathPoints.Length;

                UpdatePathVisuals(false);

                _avatarNavigatonController.SetCurrentNavIndex(_currentAvatarPointIndex + 1);
            }
            else
            {
                UpdatePathVisuals(false);
            }
        }

        private void LessonCompleteHandler(LessonCompleteCommand cmd)
        {
            // Only the next button changes here and _currentAvatarPointIndex keeps its value; with
            // 5 points and index 4, the next index 5 reaches the count and enables next.
            var nextPointIndex = _currentAvatarPointIndex + 1;

            View.CanMoveToNextEnvironment = (_data.IsLastBiome == false) && (nextPointIndex > 0) && (nextPointIndex >= (_data.LearningPathPoints.Length));
        }

        private EPathDotProgressState GetDotProgressState(int index)
        {
            EPathDotProgressState state;

            // With current index 2, dots 0 and 1 are Completed, 2 is Current and 3 onward
            // Unreachable.
            if (index < _currentAvatarPointIndex)
            {
                state = EPathDotProgressState.Completed;
            }
            else if (index == _currentAvatarPointIndex)
            {
                state = EPathDotProgressState.Current;
            }
            else
            {
                state = EPathDotProgressState.Unreachable;
            }
            return state;
        }

        private void OnNextEnvironmentClicked()
        {
            // The button state is read at click time, so a next button that Init or
            // LessonCompleteHandler turned off does nothing.
            if (View.CanMoveToNextEnvironment)
            {
                // Avatar nav component will dispatch signal when avatar arrives at nav point and the signal handled
                // until then avatar is still walking towards the requested nav point:
                _avatarNavigatonController.MoveToPathEnd();
            }
        }

        private void OnPreviousEnvironmentClicked()
        {
            _avatarNavigatonController.MoveToPathStart();
        }

        private void AvatarArrivedAtEndpointHandler(AvatarArrivedAtEndpointCommand cmd)
        {
            Debug.Log(string.Format("EnvironmentViewController.AvatarArrivedAtEndpointHandler - {0}", cmd.Type).LC1());

            // Any endpoint type other than End is handled as the start and leads to the previous
            // environment.
            if (cmd.Type == AvatarArrivedAtEndpointCommand.EndpointType.End)
            {
                _commandDispatcher.Dispatch(new LearningPathEnvironmentChangeCommand(LearningPathEnvironmentChangeCommand.NavigateTo.Next));
            }
            else
            {
                _commandDispatcher.Dispatch(new LearningPathEnvironmentChangeCommand(LearningPathEnvironmentChangeCommand.NavigateTo.Previous));
            }
        }
    }
}
