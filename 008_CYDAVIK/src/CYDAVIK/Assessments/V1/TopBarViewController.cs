/*
 * Controls the top bar: wires its back and home buttons, shows the home button only for a
 * subscribed profile, and fills the breadcrumb row. BuildBreadcrumbs pairs each title with its
 * callback and keeps the created buttons in order. BackButtonPressed uses that order to step back
 * one crumb; with two or fewer crumbs, the back press goes to the shell instead. OnViewDestroy
 * removes the listeners added here and releases the view.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;
using CYDAVIK.Assessments.V1.Core;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.UI.V1;

namespace CYDAVIK.Assessments.V1
{
    public class TopBarViewController : ASMTViewController<ITopBarView>, ITopBarViewController
    {
        [Inject]
        private IShell _shell = null;

        [Inject]
        private ICommandDispatcher _commandDispatcher = null;

        [Inject]
        private IAssessmentServicesWrapper _servicesWrapper = null;

        [Inject]
        IProfileService _profileService = null;

        /// <summary>
        /// Breadcrumb buttons in display order, root first; index Count-2 is the crumb before the
        /// current one.
        /// </summary>
        private List<Button> _registeredButtons = new List<Button>();

        public override void OnViewSetup(CYDAVIK.UIServices.V1.Interfaces.IView view)
        {
            base.OnViewSetup(view);

            _commandDispatcher.AddListener<SubscriptionDataLoaded>(OnSubscriptionDataLoaded);
            View.BackButton.onClick.AddListener(BackButtonPressed);
            View.HomeButton.onClick.AddListener(NavigateToStudentHome);

            // Hidden while subscription data is not yet loaded; OnSubscriptionDataLoaded can
            // reveal the button later.
            if (_profileService.SubscriptionData != null && _profileService.SubscriptionData.IsSubscribed)
            {
                View.HomeButton.gameObject.SetActive(true);
            }
            else
            {
                View.HomeButton.gameObject.SetActive(false);
            }
        }

        private void OnSubscriptionDataLoaded(SubscriptionDataLoaded command)
        {
            // Only ever shows the button and never hides it. The listener removes itself, so only
            // the first command is handled.
            if(command.IsSubscribeToABCMouse)
            {
                View.HomeButton.gameObject.SetActive(true);
            }

            _commandDispatcher.RemoveListener<SubscriptionDataLoaded>(OnSubscriptionDataLoaded);
        }
        private void NavigateToStudentHome()
        {
            // Checked again when pressed, so a profile without a subscription gets the warning
            // modal instead of navigation.
            if(_profileService.SubscriptionData.IsSubscribed)
            {
                _servicesWrapper.AssessmentNavigationService.NavigateToScene(AssessmentCenterConstants.NAVIGATION_STUDENT_HOME);
            }
            else
            {
                _servicesWrapper.AssessmentModalService.ShowNoAbcMouseSubscriptionWarning();
            }
        }

        private void BackButtonPressed()
        {
            if(_registeredButtons.Count <= 2)
            {
                _shell.BackButton();
            }
            else
            {
                // Example: crumbs Home, Unit, Lesson give Count 3, so the Unit button's click is
                // invoked, which runs its breadcrumb callback.
                _registeredButtons[_registeredButtons.Count-2].onClick.Invoke();
            }
        }

        public void BuildBreadcrumbs(List<Tuple<System.Action, string>> breadCrumbs)
        {
            // The view's objects and _registeredButtons are cleared here, so the back index counts
            // only the entries from this build.
            ClearBreadcrumbs();
            for (int i = 0; i < breadCrumbs.Count; i++)
            {
                // Second holds the crumb title, and First holds the action run when the crumb is
                // clicked.
                Button button = View.AddBreadCrumb(breadCrumbs[i].Second);
                System.Action callback = breadCrumbs[i].First;
                button.onClick.AddListener(callback.Invoke);
                _registeredButtons.Add(button);
            }
        }

        public void ClearBreadcrumbs()
        {
            for (int i = 0; i < _registeredButtons.Count; i++)
            {
                _registeredButtons[i].onClick.RemoveAllListeners();
            }
            _registeredButtons.Clear();
            View.ClearBreadcrumbs();
        }

        public override void OnViewDestroy()
        {
            for (int i = 0; i < _registeredButtons.Count; i++)
            {
                _registeredButtons[i].onClick.RemoveAllListeners();
            }
            _commandDispatcher.RemoveListener<SubscriptionDataLoaded>(OnSubscriptionDataLoaded);
            _registeredButtons.Clear();
            View.BackButton.onClick.RemoveListener(BackButtonPressed);
            View.HomeButton.onClick.RemoveListener(NavigateToStudentHome);
            View = null;
        }
    }
}
