/*
 * Controls one dot on the learning path. Init binds point data and instantiates a gift or dot
 * icon. InitGraduationDot turns the dot into the graduation dot with its own icon.
 * SetProgressState sets the IsInteractable and IsComplete flags that the screen controller reads.
 * A click hides this dot's marker and dispatches a PathDotClickedCommand carrying this controller.
 * Show and hide indicator commands reach every dot, and only the dot whose Index matches the
 * avatar's current dot shows its marker.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Core;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Utils;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public class PathDotViewController : LearningPathViewControllerBase<IPathDotView>, IPathDotViewController
    {
        /// <summary>
        /// Stays null for the graduation dot, so the prize check in SetProgressState skips it.
        /// </summary>
        private ILearningPathPointInfo _data;

        /// <summary>
        /// Stays null until an icon prefab is instantiated.
        /// </summary>
        private IPathIconViewController m_pathIconViewController;

#pragma warning disable CS0649
		[Inject]
		private ILearningPathResourceManager m_resourceManager;

		[Inject]
		private IActivityPopupViewController m_activityPreviewController;

        [Inject]
        private ICommandDispatcher _commandDispatcher;

        [Inject]
        private IAvatarNavigatonController _avatarNavigatonController;
#pragma warning restore CS0649

        public ILearningPathPointInfo PathPointInfo { get { return _data; } }

        public Vector3 WorldPosition { get { return View.transform.position; } }

        public RectTransform Rect { get { return View.Rect; } }

        public bool IsInteractable { get; set; }

        public bool IsComplete { get; set; }

        public bool IsGraduation { get; private set; }
        
        public override void OnViewSetup(IOC.V1.UI.IView view)
        {
            base.OnViewSetup(view);
            View.PathDotClickedCallback = PathDotClickedCallback;

            AddCommandDispatcherListeners();
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();

            RemoveCommandDispatcherListeners();
        }

        /// <summary>
        /// Unreachable makes the dot neither interactable nor complete. Completed makes it both.
        /// Any other state, such as Current, makes it interactable but not complete. The dotted
        /// line appears only on completed dots.
        /// </summary>
        public void SetProgressState(EPathDotProgressState state)
        {
            IsInteractable = (state != EPathDotProgressState.Unreachable);
            IsComplete = state == EPathDotProgressState.Completed;
            View.SetDottedLineActive(IsComplete);
            
            // A prize icon shows as complete whenever the dot is reachable. Other icons get their
            // completion from PlayCount in Init.
            if (_data != null && _data.IsPrize && m_pathIconViewController != null)
            {
                m_pathIconViewController.SetComplete(state != EPathDotProgressState.Unreachable);
            }
        }

        /// <summary>
        /// Compared with the avatar's current dot index and passed to MoveToIndex when the dot is
        /// clicked.
        /// </summary>
        public int Index { get; set; }
        
        public void Init(ILearningPathPointInfo data)
        {
            // Binding the same reference again does nothing. Binding null clears the data but
            // keeps any existing icon.
            if(_data == data)
            {
                //already bound
                return;
            }

            _data = data;
            if (_data == null)
                return;

            string prefabToInstantiate = _data.IsPrize ? "PathGiftIcon" : "PathDotIcon";
            GameObject iconInstance;
            if (!m_resourceManager.TryGetUIAssetInstance(prefabToInstantiate, out iconInstance))
            {
                // If the prefab is missing, the error is logged and the dot stays without an icon.
                Debug.LogError("PathDotViewController.Bind - Could not find prefab with key: " + prefabToInstantiate);
                return;
            }

            m_pathIconViewController = CreateViewOn<IPathIconViewController>(iconInstance);
            View.SetIcon(m_pathIconViewController);

            if (!_data.IsPrize)
            {
                // Non-prize icons are complete once the point has been played at least once.
                m_pathIconViewController.SetComplete(_data.PlayCount > 0);
            }
        }

        public void InitGraduationDot(bool isReachable)
        {
            // Only the first call clears the data and creates the graduation icon. IsGraduation is
            // set before the prefab lookup, so later calls never try it again and only update the
            // state.
            if (!IsGraduation)
            {
                _data = null;
                IsGraduation = true;

                string prefabToInstantiate = "PathGraduateIcon";
                GameObject iconInstance;
                if (!m_resourceManager.TryGetUIAssetInstance(prefabToInstantiate, out iconInstance))
                {
                    Debug.LogError("PathDotViewController.InitGraduationDot - Could not find prefab with key: " + prefabToInstantiate);
                    return;
                }

                m_pathIconViewController = CreateViewOn<IPathIconViewController>(iconInstance);
                View.SetIcon(m_pathIconViewController);
            }

            // A reachable graduation dot gets Current, which makes it interactable but not
            // complete.
            SetProgressState(isReachable ? EPathDotProgressState.Current : EPathDotProgressState.Unreachable);
        }

        #region Commands

        private void AddCommandDispatcherListeners()
        {
            _commandDispatcher.AddListener<ShowCurrentPathDotIndicatorCommand>(ShowCurrentPathDotIndicatorHandler);
            _commandDispatcher.AddListener<HideCurrentPathDotIndicatorCommand>(HideCurrentPathDotIndicatorHandler);
        }

        private void RemoveCommandDispatcherListeners()
        {
            _commandDispatcher.RemoveListener<ShowCurrentPathDotIndicatorCommand>(ShowCurrentPathDotIndicatorHandler);
            _commandDispatcher.RemoveListener<HideCurrentPathDotIndicatorCommand>(HideCurrentPathDotIndicatorHandler);
        }

        void ShowCurrentPathDotIndicatorHandler(ShowCurrentPathDotIndicatorCommand cmd)
        {
            // This handler runs on every dot, and only the dot whose Index matches the avatar's
            // current dot turns its marker on.
            View.ShowCurrentPointIndicator = _avatarNavigatonController.CurrentDot.Index == Index;
        }

        void HideCurrentPathDotIndicatorHandler(HideCurrentPathDotIndicatorCommand cmd)
        {
            View.ShowCurrentPointIndicator = false;
        }

        #endregion Commands

        #region Callbacks

        void PathDotClickedCallback()
        {
            // The marker is hidden at once, before the screen controller decides whether the click
            // is acted on.
            View.ShowCurrentPointIndicator = false;
            _commandDispatcher.Dispatch(new PathDotClickedCommand(this));
        }

        #endregion Callbacks
    }
}
