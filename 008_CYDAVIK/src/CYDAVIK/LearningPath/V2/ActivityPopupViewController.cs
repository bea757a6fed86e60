/*
 * Fills and shows the activity popup by switching between a single-activity and a multi-activity
 * child controller. OnViewSetup must run first: it creates both children and sets
 * View.CloseCompleteCallback. Each successful show dispatches PopupShownSignal. When the view
 * reports that its close animation has finished, OnCloseViews hides both children, raises
 * OnPopupCloseComplete and then dispatches PopupHiddenSignal.
 */
using System;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Utils;
using CYDAVIK.WebServices.V1;
using CYDAVIK.MyLessons.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public class ActivityPopupViewController : LearningPathViewControllerBase<IActivityPopupView>, IActivityPopupViewController
    {
        public event Action OnPopupCloseComplete;
        
        private IActivityPopupSingleActivityViewController m_singleActivity;
        private IActivityPopupMultiActivityViewController m_multiActivity;

        [Inject]
        private ICommandDispatcher _commandDispatcher;
        public void ShowCompleted(RectTransform target, IActivityInfo activity, int playcount)
        {
            m_multiActivity.Hide();
            // The flag is set before View.Show, because Show reads it for the pivot offsets and
            // the up animation.
            View.IsCompleted = true;
            // A completed popup always uses the single view and passes playcount along.
            m_singleActivity.Show(activity, playcount);
            View.Show(target);
            _commandDispatcher.Dispatch<PopupShownSignal>(new PopupShownSignal());
        }

        public void ShowPreview(RectTransform target, IActivityInfo[] activities)
        {
            // On null or empty input the method logs and returns: nothing is shown and no signal
            // is dispatched.
            if(activities == null || activities.Length == 0)
            {
                Debug.LogError("ActivityPopupViewController.ShowPreview() - activities[] is null or empty");
                return;
            }
            
            View.IsCompleted = false;
            // Show individual activity versus multiple activities
            if(activities.Length > 1)
            {
                // Two or more activities go to the multi view and exactly one goes to the single
                // view. The other child is hidden first, so only one is ever visible.
                m_singleActivity.Hide();
                m_multiActivity.Show(activities);
            }
            else
            {
                m_multiActivity.Hide();
                m_singleActivity.Show(activities[0]);
            }

            View.Show(target);
            _commandDispatcher.Dispatch<PopupShownSignal>(new PopupShownSignal());     
        }

        public override void OnViewSetup(IView view)
        {
            Debug.Log("ActivityPreviewViewController.OnViewSetup()".LC2());
            base.OnViewSetup(view);
            // This hook lets the view's close event drive OnCloseViews.
            View.CloseCompleteCallback = OnCloseViews;
            m_singleActivity = CreateViewOn<IActivityPopupSingleActivityViewController>(View.SingleActivity);
            m_multiActivity = CreateViewOn<IActivityPopupMultiActivityViewController>(View.MultiActivity);
        }

        protected void OnCloseViews()
        {
            Debug.Log("ActivityViewController.CloseViews()".LC3());
            m_singleActivity.Hide();
            m_multiActivity.Hide();
            OnPopupCloseComplete?.Invoke();
            _commandDispatcher.Dispatch<PopupHiddenSignal>(new PopupHiddenSignal());
        }
    }
}
