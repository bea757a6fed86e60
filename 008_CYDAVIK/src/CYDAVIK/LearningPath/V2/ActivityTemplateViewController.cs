/*
 * Binds one IActivityInfo to an activity card view. OnViewSetup clears the visuals and wires the
 * button once to OnOpenActivityClicked, which reports whatever m_data currently holds. Bind stores
 * the data and click callback, issues a preview icon request to the injected icon manager, names
 * the GameObject after the activity Id, sets the heading to IconText and activates the card. The
 * thumbnail is applied only when the icon manager calls GetPreviewThumbnailCallback.
 */
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Utils;
using System;
using UnityEngine;
using UnityEngine.Events;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.IOC.V1.UI;

namespace CYDAVIK.LearningPath.V2
{
    public class ActivityTemplateViewController : LearningPathViewControllerBase<IActivityTemplateView>, IActivityTemplateViewController
    {
        [Inject]
        private IIconManager m_iconManager;

        private IActivityInfo m_data;
        private Action<IActivityInfo> m_activityClickedCallback;

        public bool IsBackgroundVisible
        {
            get
            {
                return View.ImageBgEnabled;
            }
            set
            {
                View.ImageBgEnabled = value;
            }
        }

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
            // Clearing the text, image and background here means an unbound card shows nothing.
            ResetVisuals();
            View.SetOpenActivityButtonOnClick(OnOpenActivityClicked);
        }

        public void ResetVisuals()
        {
            View.HeadingText = string.Empty;
            View.SetPreviewImage(null);
            View.ImageBgEnabled = false;
        }

        public void Bind(IActivityInfo data, Action<IActivityInfo> activityButtonClickedCallback)
        {
            m_data = data;
            // Each Bind issues a new request that targets the same view, so the thumbnail shown
            // comes from whichever request completes.
            ActivityPreviewIconRequest request = new ActivityPreviewIconRequest(m_data, GetPreviewThumbnailCallback);
            m_iconManager.GetIcon(request);
            
            m_activityClickedCallback = activityButtonClickedCallback;
            
            // Naming the object after the activity Id makes each card identifiable in the
            // hierarchy.
            View.gameObject.name = m_data.Id.ToString();
            View.HeadingText = m_data.IconText;
            View.gameObject.SetActive(true);
        }

        /// <summary>
        /// Destroys the whole card object; the controller must not touch View after this call.
        /// </summary>
        public void Delete()
        {
            GameObject.Destroy(View.gameObject);
        }

        private void GetPreviewThumbnailCallback(Texture2D thumb)
        {
            Debug.Log("ActivityTemplateViewController.SetThumbnailImage()");
            View.SetPreviewImage(thumb);
        }

        /// <summary>
        /// Does nothing if Bind has not supplied a callback yet.
        /// </summary>
        private void OnOpenActivityClicked()
        {
            if (m_activityClickedCallback != null)
            {
	            m_activityClickedCallback(m_data);
            }
        }
    }
}
