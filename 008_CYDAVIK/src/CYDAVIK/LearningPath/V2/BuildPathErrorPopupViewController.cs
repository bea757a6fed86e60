/*
 * Binds the popup view's two buttons to navigation requests: Continue asks for the student home
 * page screen and Go To asks for the settings screen. The callbacks are assigned in OnViewSetup,
 * so any click before setup is dropped by the view's null checks. Show only plays the popup's
 * entrance animation.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2
{
    public class BuildPathErrorPopupViewController : LearningPathViewControllerBase<IBuildPathErrorPopupView>, IBuildPathErrorPopupViewController
    {
        [Inject] private ICommandDispatcher _commandDispatcher;

        public void Show()
        {
            View.AnimateUp();
        }

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);

            View.ContinueButtonClickCallback = ContinueButtonClickedCallbackCallback;
            View.GoToButtonClickCallback = GoToButtonClickedCallback;
        }


        private void GoToButtonClickedCallback()
        {
            UnityEngine.Debug.Log("BuildPathErrorPopupViewController.GoToButtonClickedCallback".LC_MAGENTA());
            // The string names the screen the navigation event asks for.
            Transmitter.instance.Send(new NavigationEventRequestedSC("Settings"));
        }

        private void ContinueButtonClickedCallbackCallback()
        {
            UnityEngine.Debug.Log("BuildPathErrorPopupViewController.ContinueButtonClickedCallbackCallback".LC_MAGENTA());

            Transmitter.instance.Send(new NavigationEventRequestedSC("StudentHomepageMain"));
        }
    }
}
