/*
 * Controls the graduation popup. Init subscribes to the view's continue and hide callbacks. Show
 * fills in the level text, plays the up animation and dispatches a popup-shown signal. Continue
 * animates the popup down, which dispatches a popup-hidden signal through the view's hide
 * callback, and then sends a navigation request to the graduation scene path with an empty
 * parameter set.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.LearningPath.V2;
using CYDAVIK.LearningPath.V2.Core;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.LearningPath.V2
{
    public class GraduationPopupViewController : LearningPathViewControllerBase<IGraduationPopupView>,IGraduationPopupViewController
    {
        const string GRADUATION_SCENE_URL ="/html5/abc/graduation";

        [Inject]
        private ICommandDispatcher _commandDispatcher;

        public event Action OnPopupShowStarted;
        public event Action OnPopupCloseComplete;

        #region IGraduationPopupViewController

        public void Init()
        {
            View.OnContinueButtonClicked += ContinuePressed;
            View.OnHidePopupCallback += HidePopup;
        }

        public void Show(ShowGraduationPopupCommand command)
        {
            // For CurrentLevel 3 the text reads "You have completed Level 3!".
            View.LevelCompletedText = string.Format("You have completed Level {0}!", command.CurrentLevel);

            View.AnimateUp();
            
            _commandDispatcher.Dispatch(new PopupShownSignal());
        }

        #endregion

        #region View Events

        private void ContinuePressed()
        {
          // AnimateDown calls HidePopup synchronously, so the hidden signal goes out before the
          // navigation request.
          View.AnimateDown();

          Dictionary<string, string> sceneParams = new Dictionary<string, string>();
          Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(GRADUATION_SCENE_URL, sceneParams));
        }

        private void HidePopup()
        {
            _commandDispatcher.Dispatch(new PopupHiddenSignal());
        }

        #endregion
    }
}
