/*
 * Runs the learning path screen's header, footer and popups. OnViewSetup creates the
 * subcontrollers, wires the back and printables buttons and subscribes handlers to the command
 * dispatcher. Init then fills them from the environment data, so OnViewSetup must come first. When
 * the avatar arrives at a dot, the handler turns that into a graduation, prize, completed-activity
 * or preview command. The show handlers record the last such command. A PopupHiddenSignal starts a
 * 4-second coroutine that dispatches that command again. A PopupShownSignal or a dot click stops
 * that coroutine first.
 */
using System.Collections;
using System.Text;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Core;
using CYDAVIK.LearningPath.V2.Data;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public class LearningPathUIViewController : LearningPathViewControllerBase<ILearningPathUIView>, ILearningPathUIViewController
    {

        #region Variables

        /// <summary>
        /// Set by Init. The back, printables, hotspot and arrival handlers read it, so they depend
        /// on Init having run.
        /// </summary>
        private ILearningPathEnvironment _data;

        #region Subviews

        private ILearningPathUIProgressBarViewController _progressBar;

        private IActivityPopupViewController _activityPopup;
        private IHotspotFactsPopupViewController _hotspotFactsPopup;
        private IPrintablesPopupViewController _printablesPopup;

        private IPrizePopupViewController _prizePopup;

        private IGraduationPopupViewController _graduationPopup;

        /// <summary>
        /// This is the lesson at the dot the avatar is on. It drives the level text and decides
        /// whether the printables button does anything.
        /// </summary>
        private ILessonInfo _currentDotLesson;

        private IAbcMouseViewController _abcMouseViewController;
        #endregion Subviews

        #region popup reopen

        /// <summary>
        /// ClearLastPopupInfo empties all four fields before any show handler stores its command,
        /// so after a show at most one of them is set.
        /// </summary>
        private ShowActivityPopupCommand _lastActivityCommand;
        private ShowCompletedActivityPopupCommand _lastCompletedActivityCommand;
        private ShowGraduationPopupCommand _lastGraduationPopupCommand;
        private ShowPrizesPopupCommand _lastPrizesPopupCommand;

        private const float _autoShowActivityDelayInSeconds = 4.0f;
        /// <summary>
        /// This handle to the pending reopen coroutine is kept so the coroutine can be stopped. It
        /// is only replaced, never set back to null.
        /// </summary>
        private IEnumerator _autoShowActivityCoroutine;

        #endregion popup reopen

        #region commands

        [Inject]
        ICommandDispatcher _commandDispatcher;

        [Inject]
        IAvatarNavigatonController _avatarNavigatonController;

        [Inject]
        IAnalyticsDispatcher _analyticsDispatcher;

        #endregion commands

        #endregion / Variables

        #region Init

        /// <summary>
        /// Builds two lines of text for the header. The lesson sequence is zero-based and shown
        /// plus one. Level 2, sequence 4 and name "Shapes" give "Level 2: Lesson 5\nShapes". With
        /// no current lesson, the sequence stays -1, so the text reads "Lesson 0". The fallback
        /// branch uses the name of the environment's current point but keeps that -1.
        /// </summary>
        private void UpdateCurrentLesson()
        {
            int currentSequence = -1;
            string currentLessonName = "(lesson name)";
            if (_currentDotLesson != null)
            {
                currentSequence = _currentDotLesson.Sequence;
                currentLessonName = _currentDotLesson.Name;
            }
            else if(_data.CurrentPoint != null && _data.CurrentPoint.Lesson != null)
            {
                currentLessonName = _data.CurrentPoint.Lesson.Name;
            }
            
            StringBuilder levelInfoSb = new StringBuilder();
            levelInfoSb.AppendFormat("Level {0}: Lesson {1}\n", _data.PathLevel, currentSequence + 1);
            levelInfoSb.Append(currentLessonName);
            View.LevelInfoText = levelInfoSb.ToString();
        }

        /// <summary>
        /// Needs the subcontrollers that OnViewSetup creates.
        /// </summary>
        public void Init(ILearningPathEnvironment data)
        {
            _data = data;
            View.TitleText = _data.EnvironmentInfo.Name;

            // The current lesson is seeded from the environment's current point before the header
            // text is built, so the header matches the avatar's starting dot.
            if(_data.CurrentPoint != null && _data.CurrentPoint.Lesson != null)
                _currentDotLesson = _data.CurrentPoint.Lesson;

            UpdateCurrentLesson();

            _progressBar.Init(_data);

            _prizePopup.Init();
            _graduationPopup.Init();

            _abcMouseViewController.Init(_data.EnvironmentInfo.ShortName);
        }

        public void TriggerAbcMouseAnimation()
        {
            _abcMouseViewController.TriggerAnimation();
        }

        public override void OnViewSetup(IOC.V1.UI.IView view)
        {
            base.OnViewSetup(view);
            // The popups are created under CenterContainer. The progress bar and the mouse button
            // controllers are bound to their own existing view objects.
            _activityPopup = CreateView<IActivityPopupViewController>(View.CenterContainer);
            _activityPopup.OnPopupCloseComplete += OnActivityPopupCloseComplete;
            _progressBar = CreateViewOn<ILearningPathUIProgressBarViewController>(View.ProgressBar);
            _hotspotFactsPopup = CreateView<IHotspotFactsPopupViewController>(View.CenterContainer);
            _printablesPopup = CreateView<IPrintablesPopupViewController>(View.CenterContainer);
            // The print button's position is given to the printables popup before its Init is
            // called.
            _printablesPopup.TweedFromWorldSpace = View.PrintButtonWorldPos;
            _printablesPopup.Init();
            _prizePopup = CreateView<IPrizePopupViewController>(View.CenterContainer);
            _graduationPopup = CreateView<IGraduationPopupViewController>(View.CenterContainer);

            _abcMouseViewController = CreateViewOn<IAbcMouseViewController>(View.AbcMouseButton);

            View.SetBackButtonOnClickAction(OnBackButtonPressedCallback);
            View.SetPrintablesButtonOnClickAction(OnPrintablesPressedCallback);

            // Each subscription made here is removed in OnViewDestroy.
            AddCommandDispatcherListeners();
        }

        /// <summary>
        /// Sends an analytics link click that includes the environment name, then asks for
        /// navigation to "StudentHomepageMain".
        /// </summary>
        void OnBackButtonPressedCallback()
        {
            _analyticsDispatcher.SendLinkClick(string.Format("native learning path:native back:{0}", _data.EnvironmentInfo.Name));
            Transmitter.instance.Send(new NavigationEventRequestedSC("StudentHomepageMain", null, false));
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();

            _activityPopup.OnPopupCloseComplete -= OnActivityPopupCloseComplete;

            RemoveCommandDispatcherListeners();
        }

        void OnPrintablesPressedCallback()
        {
            Debug.Log("LearningPathUIViewController.OnPrintablesButtonClicked()".LC1());
            // The printables command is sent only when the current lesson has printables.
            // Otherwise a click only logs.
            if (_currentDotLesson != null && _currentDotLesson.Printables != null)
            {
                _analyticsDispatcher.SendLinkClick(string.Format("native learning path:native printables:{0}", _data.EnvironmentInfo.Name));
                _commandDispatcher.Dispatch(new ShowLessonPrintablesCommand(_currentDotLesson));
            }
        }
        #endregion Init

        #region Commands

        /// <summary>
        /// Every AddListener here has a matching RemoveListener below. A new command has to be
        /// added to both lists, or its handler stays registered after the view is destroyed.
        /// </summary>
        private void AddCommandDispatcherListeners()
        {
            _commandDispatcher.AddListener<ShowActivityPopupCommand>(ShowActivityPopupHandler);
            _commandDispatcher.AddListener<ShowCompletedActivityPopupCommand>(ShowCompletedActivityPopupHandler);
            _commandDispatcher.AddListener<ShowHotspotFactsPopupCommand>(ShowHotspotFactsPopupHandler);
            _commandDispatcher.AddListener<AvatarArrivedAtDotCommand>(AvatarArrivedAtDotHandler);
            _commandDispatcher.AddListener<PathDotClickedCommand>(PathDotClickedHandler);
            _commandDispatcher.AddListener<ShowGraduationPopupCommand>(ShowGraduationPopupHandler);
            _commandDispatcher.AddListener<ShowBuildPathErrorPopupCommand>(ShowBuildPathErrorPopupHandler);
            _commandDispatcher.AddListener<ShowPrizesPopupCommand>(ShowPrizesPopupHandler);
            _commandDispatcher.AddListener<PopupShownSignal>(PopupShownHandler);
            _commandDispatcher.AddListener<PopupHiddenSignal>(PopupHiddenHandler);
        }

        private void RemoveCommandDispatcherListeners()
        {
            _commandDispatcher.RemoveListener<ShowActivityPopupCommand>(ShowActivityPopupHandler);
            _commandDispatcher.RemoveListener<ShowCompletedActivityPopupCommand>(ShowCompletedActivityPopupHandler);
            _commandDispatcher.RemoveListener<ShowHotspotFactsPopupCommand>(ShowHotspotFactsPopupHandler);
            _commandDispatcher.RemoveListener<AvatarArrivedAtDotCommand>(AvatarArrivedAtDotHandler);
            _commandDispatcher.RemoveListener<PathDotClickedCommand>(PathDotClickedHandler);
            _commandDispatcher.RemoveListener<ShowGraduationPopupCommand>(ShowGraduationPopupHandler);
            _commandDispatcher.RemoveListener<ShowBuildPathErrorPopupCommand>(ShowBuildPathErrorPopupHandler);
            _commandDispatcher.RemoveListener<ShowPrizesPopupCommand>(ShowPrizesPopupHandler);
            _commandDispatcher.RemoveListener<PopupShownSignal>(PopupShownHandler);
            _commandDispatcher.RemoveListener<PopupHiddenSignal>(PopupHiddenHandler);
        }

        /// <summary>
        /// After the activity popup finishes closing, other listeners hear about it, the
        /// current-dot indicator is hidden, and the header fades out.
        /// </summary>
        void OnActivityPopupCloseComplete()
        {
            Debug.Log("LearningPathUIViewController.OnActivityPopupCloseComplete()".LC3());

            _commandDispatcher.Dispatch(new ActivityPopupCloseCompleteSC());
            _commandDispatcher.Dispatch(new HideCurrentPathDotIndicatorCommand());

            View.HeaderFadeOut();
        }

        void ShowCompletedActivityPopupHandler(ShowCompletedActivityPopupCommand command)
        {
            // Clearing before storing makes ReshowLastPopup pick this command and no older one.
            ClearLastPopupInfo();

            _lastCompletedActivityCommand = command;

            _activityPopup.ShowCompleted(command.m_target,
                                         command.m_activityInfo,
                                         command.m_activityPlayCount);

            // The header fades in together with the popup. OnActivityPopupCloseComplete fades it
            // out again.
            View.HeaderFadeIn();
        }

        void ShowActivityPopupHandler(ShowActivityPopupCommand command)
        {
            ClearLastPopupInfo();

            _lastActivityCommand = command;

            _activityPopup.ShowPreview(command.m_target,
                                       command.m_activityInfo);

            View.HeaderFadeIn();
        }

        private void ShowHotspotFactsPopupHandler(ShowHotspotFactsPopupCommand command)
        {
            Debug.Log(("HotSpot Clicked: " + command.m_subjectName).LC3());

            ISubjectInfo subjectInfo;
            // An unknown subject name logs an error and returns before any analytics or popup.
            // Hotspot popups are never recorded for reopening.
            if (!_data.TryGetSubjectByName(command.m_subjectName, out subjectInfo))
            {
                Debug.LogError("Could not find subject coresponding to hotspot name: " + command.m_subjectName);
                return;
            }

            _analyticsDispatcher.SendLinkClick(string.Format("native learning path:native hotspot:{0}:{1}", _data.EnvironmentInfo.Name, command.m_subjectName));

            _hotspotFactsPopup.Show(command.m_hotspotRect, 
                                    subjectInfo, 
                                    _data.EnvironmentInfo.Name);
        }

        /// <summary>
        /// Picks the popup for the dot the avatar reached. A graduation dot gets a graduation
        /// command with the path level. A prize point gets a prize command. A point with PlayCount
        /// 3 gets a completed-activity command for the block's first activity with count 3. A point
        /// with PlayCount 0 gets a preview of all of the block's activities. A non-graduation dot
        /// with no point info does nothing.
        /// </summary>
        void AvatarArrivedAtDotHandler(AvatarArrivedAtDotCommand cmd)
        {
            Debug.Log("LearningPathUIViewController.AvatarArrivedAtDotHandler".LC2());
            if (cmd.PathDot.IsGraduation)
            {
                Debug.Log(string.Format("<color=#0000ff>{0}.AvatarArrivedAtDotHandler(), TODO: _commandDispatcher.Dispatch(new ShowGraduationPopupCommand());</color>", ToString()));
                _commandDispatcher.Dispatch(new ShowGraduationPopupCommand { CurrentLevel = _data.PathLevel });
            }
            else
            {
                ILearningPathPointInfo lpPointInfo = cmd.PathDot.PathPointInfo;
                if (lpPointInfo != null)
                {
                    // The lesson and the header text are updated before the popup command, so the
                    // header already matches the new dot.
                    _currentDotLesson = lpPointInfo.Lesson;
                    UpdateCurrentLesson();
                    // If the lp point info is a prize.
                    if (lpPointInfo.IsPrize)
                    {
                        _commandDispatcher.Dispatch(new ShowPrizesPopupCommand(_data.UserInfo, lpPointInfo.Lesson));
                    }
                    else //Activty
                    {
                        if (lpPointInfo.PlayCount > 0)
                        {
                            // Only the block's first activity is shown for a completed point, so
                            // the block needs at least one activity.
                            IActivityInfo activityInfo = lpPointInfo.Block.Activities[0];
                            _commandDispatcher.Dispatch(new ShowCompletedActivityPopupCommand(cmd.PathDot.Rect,
                                                                                              activityInfo,
                                                                                              lpPointInfo.PlayCount));
                        }
                        else
                        {
                            _commandDispatcher.Dispatch(new ShowActivityPopupCommand(cmd.PathDot.Rect,
                                                                                     lpPointInfo.Block.Activities));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dots that are not interactable are ignored. For the others, the avatar is sent to the
        /// dot's index, and the pending reopen is stopped so an older popup does not return after
        /// the move.
        /// </summary>
        private void PathDotClickedHandler(PathDotClickedCommand cmd)
        {
            if (!cmd.PathDot.IsInteractable)
                return;
            _avatarNavigatonController.MoveToIndex(cmd.PathDot.Index);
            CancelPopupReopen();
        }

        void ShowGraduationPopupHandler(ShowGraduationPopupCommand command)
        {
            ClearLastPopupInfo();

            _lastGraduationPopupCommand = command;

            _graduationPopup.Show(command);
            View.HeaderFadeIn();
        }

        /// <summary>
        /// Only records the prize command for reopening. Nothing in this controller shows a prize
        /// popup.
        /// </summary>
        void ShowPrizesPopupHandler(ShowPrizesPopupCommand command)
        {
            ClearLastPopupInfo();

            _lastPrizesPopupCommand = command;
        }

        void ShowBuildPathErrorPopupHandler(ShowBuildPathErrorPopupCommand command)
        {
            // Each error command creates a new popup. The header and footer are then hidden, and
            // the command is not recorded for reopening.
            IBuildPathErrorPopupViewController buildPathErrorPopup = CreateView<IBuildPathErrorPopupViewController>(View.CenterContainer);
            buildPathErrorPopup.Show();

            View.HideUiHeader();
            View.HideUiFooter();
        }
        #endregion Commands

        #region reopen popups

        void ClearLastPopupInfo()
        {
            _lastActivityCommand = null;
            _lastCompletedActivityCommand = null;
            _lastGraduationPopupCommand = null;
            _lastPrizesPopupCommand = null;
        }

        /// <summary>
        /// Checks the fields in a fixed order: preview, completed activity, graduation, then prize.
        /// Dispatching sends the command back through its show handler, which clears the fields and
        /// stores the same command again. With nothing recorded, only a warning is logged.
        /// </summary>
        void ReshowLastPopup()
        {
            if (_lastActivityCommand != null)
            {
                _commandDispatcher.Dispatch(_lastActivityCommand);
            }
            else if (_lastCompletedActivityCommand != null)
            {
                _commandDispatcher.Dispatch(_lastCompletedActivityCommand);
            }
            else if (_lastGraduationPopupCommand != null)
            {
                _commandDispatcher.Dispatch(_lastGraduationPopupCommand);
            }
            else if (_lastPrizesPopupCommand != null)
            {
                _commandDispatcher.Dispatch(_lastPrizesPopupCommand);
            }
            else
            {
                Debug.LogWarningFormat("<color=#ff0000>{0}.ReshowLastActivityPopup()</color>", ToString());
            }
        }

        void PopupShownHandler(PopupShownSignal command)
        {
            CancelPopupReopen();
        }

        void PopupHiddenHandler(PopupHiddenSignal command)
        {
            StartPopupReopen();
        }

        void CancelPopupReopen()
        {
            if (_autoShowActivityCoroutine != null)
                View.StopCoroutine(_autoShowActivityCoroutine);
        }

        /// <summary>
        /// Stopping the old coroutine first keeps at most one reopen pending, so each hidden signal
        /// restarts the full delay.
        /// </summary>
        void StartPopupReopen()
        {
            if (_autoShowActivityCoroutine != null)
                View.StopCoroutine(_autoShowActivityCoroutine);

            _autoShowActivityCoroutine = AutoShowLastPopupCoroutine(_autoShowActivityDelayInSeconds);
            View.StartCoroutine(_autoShowActivityCoroutine);
        }

        /// <summary>
        /// WaitForSeconds counts scaled game time, so the 4 seconds stretch or pause with
        /// Time.timeScale.
        /// </summary>
        IEnumerator AutoShowLastPopupCoroutine(float showDelay)
        {
            yield return new WaitForSeconds(showDelay);
            ReshowLastPopup();
        }
        #endregion reopen popups
    }
}
