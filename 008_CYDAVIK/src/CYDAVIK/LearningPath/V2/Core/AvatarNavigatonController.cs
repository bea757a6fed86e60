/*
 * Walks the avatar along an ordered list of nav points one hop at a time and reports where it
 * stops. Three indices drive it: _lastArrivedAt is the point last reached, _nextIndex is the point
 * of the hop in progress, and _targetIndex is the final goal. MoveToIndex starts one hop toward
 * the goal, and the avatar's arrival callback keeps calling it until the goal is reached. A
 * command then names the dot or endpoint where the avatar stopped. Init and the AddNavPoint calls
 * must come before any positioning or movement.
 */
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Core
{
    public class AvatarNavigatonController : IAvatarNavigatonController
    {
        [Inject] private ICommandDispatcher _commandDispatcher;

        public IPathDotViewController CurrentDot { get; private set; }

        private ILearningPathAvatar _avatar;
        private int _targetIndex;
        private int _nextIndex;
        private int _lastArrivedAt;

        private readonly List<AvatarNavPoint> _navPath = new List<AvatarNavPoint>();

        public void Init(ILearningPathAvatar avatar)
        {
            _avatar = avatar;
        }

        /// <summary>
        /// navIndex must lie inside the path. Setting both indices equal marks the avatar as at
        /// rest, and CurrentDot becomes null for endpoints.
        /// </summary>
        public void SetCurrentNavIndex(int navIndex)
        {
            _lastArrivedAt = navIndex;
            _nextIndex = navIndex;

            Vector3 worldPos = _navPath[navIndex].WorldPosition;

            _avatar.SetPosition(worldPos);
            CurrentDot = _navPath[navIndex].PathDot;

        }

        public void SetCurrentPositionToStart()
        {
            SetCurrentNavIndex(0);
        }

        public void SetCurrentPositionToEnd()
        {
            // On an empty path this passes -1, which the list indexer rejects.
            SetCurrentNavIndex(_navPath.Count-1);
        }

        public void MoveToPreviousIndex()
        {
            // Counts from the last point reached, not from the hop in progress; at index 0 the
            // call does nothing.
            int targetIndex = _lastArrivedAt - 1;
            if (targetIndex < 0)
            {
                return;
            }
            MoveToIndex(targetIndex);
        }

        public void MoveToNextIndex()
        {
            int targetIndex = _lastArrivedAt + 1;
            if (targetIndex > _navPath.Count - 1)
            {
                return;
            }
            MoveToIndex(targetIndex);
        }

        public void MoveToIndex(int targetIndex)
        {
            Debug.Log(string.Format("Moving to index: {0} last index: {1}", targetIndex, _lastArrivedAt));

            _targetIndex = targetIndex;

            // A hop toward the target is already running; its arrival completes the move.
            if (_nextIndex == _targetIndex && _nextIndex != _lastArrivedAt)
            {
                return;
            }

            // Reached only when the avatar already rests on the target, so arrival is reported at
            // once without moving.
            if (_nextIndex == _targetIndex)
            {
                Debug.Log("Index == target index");
                AvatarArrivedCallback();
                return;
            }

            // Steps one point on from the current hop rather than from the resting point, so a new
            // target set mid-hop turns the avatar around. For example, while hopping from 2 to 3,
            // MoveToIndex(0) sets _nextIndex back to 2, and the new MoveTo replaces the running
            // hop.
            _nextIndex = _lastArrivedAt < _targetIndex ? _nextIndex + 1 : _nextIndex - 1;
            // These clamps keep a step that overshoots either end inside the path.
            if (_nextIndex < 0)
            {
                _nextIndex = 0;
            }
            if (_nextIndex > _navPath.Count - 1)
            {
                _nextIndex = _navPath.Count - 1;                
            }

            Vector3 position = _navPath[_nextIndex].WorldPosition;

            // The arrival callback loops back into MoveToIndex until _targetIndex is reached;
            // going from 2 to 5 takes hops to 3, 4 and 5.
            _avatar.MoveTo(position, AvatarArrivedCallback);
        }

        public void MoveToPathStart()
        {
            MoveToIndex(0);
        }

        public void MoveToPathEnd()
        {
            MoveToIndex(_navPath.Count - 1);
        }

        public void AddNavPoint(Vector3 pos)
        {
            AvatarNavPoint nav = new AvatarNavPoint(pos);
            _navPath.Add(nav);
        }

        public void AddNavPoint(IPathDotViewController dot)
        {
            AvatarNavPoint nav = new AvatarNavPoint(dot);
            _navPath.Add(nav);
        }
        public void ClearPath()
        {
            _navPath.Clear();
        }

        private void AvatarArrivedCallback()
        {
            // The hop just finished becomes the resting point before deciding whether to continue.
            _lastArrivedAt = _nextIndex;

            if (_lastArrivedAt != _targetIndex)
            {
                MoveToIndex(_targetIndex);
                return;
            }

            // Places the avatar exactly on the point and updates CurrentDot before any handler
            // runs.
            SetCurrentNavIndex(_lastArrivedAt);

            AvatarNavPoint p = _navPath[_lastArrivedAt];

            if (p.IsEndpoint)
            {
                // we need to trigger the pop up events

                Debug.Log("Arrive at endpoint");
                // An endpoint at index 0 counts as the start; any other endpoint counts as the
                // end.
                AvatarArrivedAtEndpointCommand.EndpointType endpoint = _lastArrivedAt == 0 ? AvatarArrivedAtEndpointCommand.EndpointType.Start : AvatarArrivedAtEndpointCommand.EndpointType.End;

                if (endpoint == AvatarArrivedAtEndpointCommand.EndpointType.Start)
                {
                    _targetIndex = 1;
                }
                else
                {
                    _targetIndex = _navPath.Count - 1;
                }

                _commandDispatcher.Dispatch(new AvatarArrivedAtEndpointCommand(endpoint));
            }
            else
            {
                Debug.Log("Not Endpoint");
                _commandDispatcher.Dispatch(new AvatarArrivedAtDotCommand(p.PathDot));

            }
        }
    }
}
