/*
 * Drives the printables popup from commands. ShowLessonPrintablesCommand fills the list panel with
 * one entry per lesson printable. Clicking an entry switches to the print preview. An "aggregate"
 * activity first fetches its group, whose activities become the per-difficulty choices; any other
 * activity is the only choice. Changing difficulty loads the matching thumbnail, and the print
 * button sends that activity's CDN URL to the printer. Init must run to register the command
 * listeners, and OnViewDestroy removes them. The close command resets all state and dispatches
 * PopupHiddenSignal.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

using CYDAVIK.IOC.V1.UI;

using CYDAVIK.Core.V1.AppData;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Payload;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.LearningPath.V2
{
    public class PrintablesPopupViewController : LearningPathViewControllerBase<IPrintablesPopupView>, IPrintablesPopupViewController
    {
        // Injected //
        [Inject]
        private CYDAVIK.LearningPath.V2.Utils.IApiProxy _apiProxy;

        [Inject]
        private CYDAVIK.LearningPath.V2.Utils.IIconManager _iconManager;

        [Inject]
        private ICommandDispatcher _commandDispatcher;

        private int[] _level;

        /// <summary>
        /// Holds the list entries created by AddActivity. ClearActivities deletes them and empties
        /// the list.
        /// </summary>
        private readonly List<IActivityTemplateViewController> _viewContent = new List<IActivityTemplateViewController>(10);
        /// <summary>
        /// Index 0 to 2 matches the view's SelectedPrintableDifficulty. Aggregate activities fill
        /// it with their group's activities in order; any other activity adds a single entry at
        /// index 0.
        /// </summary>
        private readonly List<IActivityInfo> _printPreviewActivities = new List<IActivityInfo>(4);

        public PrintablesPopupViewController() : base()
        {

        }

        public Vector3 TweedFromWorldSpace
        {
            get
            {
                return this.View.TweenOriginWorldSpace;
            }
            set
            {
                this.View.TweenOriginWorldSpace = value;
            }
        }

        /// <summary>
        /// Entries are deleted immediately, but the preview and the object's active state are reset
        /// later, when the close command reaches Cleanup.
        /// </summary>
        public void Hide()
        {
            this.ClearActivities();
            this.View.Hide();
        }

        public void Init()
        {
            _commandDispatcher.AddListener<ShowLessonPrintablesCommand>(this.ShowLessonPrintablesHandler);
            _commandDispatcher.AddListener<PrintablesPopupClosedCommand>(this.PrintablesPopupClosedHandler);

            _commandDispatcher.AddListener<PrintableSelectedDifficultyChangedCommand>(this.PrintableSelectedDifficultyChangedHandler);
        }

        public override void OnViewSetup(CYDAVIK.IOC.V1.UI.IView view)
        {
            base.OnViewSetup(view);
            // The print callback is set once per view setup. The popup starts hidden until a
            // lesson's printables are shown.
            this.View.SetPrintButtonClickedCallback(this.PrintButtonClickedHandler);
            this.View.gameObject.SetActive(false);
        }

        public override void OnViewDestroy()
        {
            _commandDispatcher.RemoveListener<ShowLessonPrintablesCommand>(this.ShowLessonPrintablesHandler);
            _commandDispatcher.RemoveListener<PrintablesPopupClosedCommand>(this.PrintablesPopupClosedHandler);

            _commandDispatcher.RemoveListener<PrintableSelectedDifficultyChangedCommand>(this.PrintableSelectedDifficultyChangedHandler);
        }

        private void Cleanup()
        {
            this.ClearActivities();

            // Passing null makes the view destroy the current preview texture.
            this.View.SetPreviewImage(null);
            // Emptying this after each close is what lets a later non-aggregate click land at
            // index 0.
            _printPreviewActivities.Clear();

            this.View.gameObject.SetActive(false);
        }

        private void PrintablesPopupClosedHandler(PrintablesPopupClosedCommand command)
        {
            this.Cleanup();

            this.View.gameObject.SetActive(false);

            // Dispatched after cleanup, so listeners see the popup fully reset.
            _commandDispatcher.Dispatch<PopupHiddenSignal>(new PopupHiddenSignal());
        }

        private void PrintableSelectedDifficultyChangedHandler(PrintableSelectedDifficultyChangedCommand command)
        {
            int selectedDifficulty = this.View.SelectedPrintableDifficulty;

            // The view's 0–2 selection is used directly as the index into _printPreviewActivities.
            this.GetPrintPreviewImage(selectedDifficulty);
        }

        private void ShowLessonPrintablesHandler(ShowLessonPrintablesCommand command)
        {
            Debug.Log("PrintablesPopupViewController.ShowLessonPrintablesHanndler");
            int numOfCharts = command.Lesson.Printables.Length;

            // The mode is set before any entries are added, because View.Content returns null
            // outside the activity modes.
            this.View.DisplayMode = PrintablesPopupView.Mode.MultipleActivities;

            this.View.Title = "Do 1 of these activities";
            this.View.SubTitle = "Optional";

            // One entry is created per printable, in array order. An empty array still opens the
            // popup with an empty list.
            for (int i = 0; i < numOfCharts; i++)
            {
                this.AddActivity(command.Lesson.Printables[i]);
            }

            this.View.gameObject.SetActive(true);
            this.View.Show();

            _commandDispatcher.Dispatch<PopupShownSignal>(new PopupShownSignal());
        }

        private void AddActivity(IActivityInfo activity)
        {
            // _viewFactory comes from the base class. Each entry is parented under the current
            // Content and calls ActivityClickedHandler when clicked.
            IActivityTemplateViewController activityVc = _viewFactory.Create<IActivityTemplateViewController>(null, null);
            activityVc.SetParent(this.View.Content);
            activityVc.Bind(activity, this.ActivityClickedHandler);
            activityVc.IsBackgroundVisible = true;

            _viewContent.Add(activityVc);
        }

        private void ClearActivities()
        {
            // This always deletes the first entry and then removes it until none are left. Null
            // entries are removed without a Delete call.
            while (0 < _viewContent.Count)
            {
                IActivityTemplateViewController vc = _viewContent[0];
                if (vc != null)
                {
                    vc.Delete();
                }

                _viewContent.RemoveAt(0);
            }
        }


        // activity has been clicked on, this will transition to printablePreviewDisplay mode.
        private void ActivityClickedHandler(IActivityInfo activity)
        {
            // The list entries are deleted before switching to the preview panel, because the list
            // panel is no longer shown.
            this.ClearActivities();
            this.View.DisplayMode = PrintablesPopupView.Mode.PrintPreview;

            if (activity.Type == "aggregate")
            {
                // Setting this resets the view's difficulty to 0. The preview image then arrives
                // only after the group request succeeds.
                this.View.IsDifficultySelectionVisible = true;

                this._apiProxy.ActivityGroupGetActivityInfo(activity.Id,
                                                            this.OnGetActivityGroupInfoSuccess,
                                                            this.OnGetActivityGroupInfoFailure,
                                                            this.OnGetActivityGroupInfoTimeout);
            }
            else
            {
                this.View.IsDifficultySelectionVisible = false;

                // This relies on the list being empty here, which Cleanup ensures after each
                // close, so that index 0 below is this activity.
                _printPreviewActivities.Add(activity);

                this.GetPrintPreviewImage(0);
            }
        }

        private void GetPrintPreviewImage(int difficulty)
        {
            IActivityInfo info = _printPreviewActivities[difficulty];

            // The thumbnail key is the image path with every occurrence of "artwork" removed. The
            // result arrives in GetPreviewThumbnailCallback.
            string thumbKey = info.Image.Replace("artwork", string.Empty);
            CYDAVIK.LearningPath.V2.Utils.IIconManagerRequest iconReq = new WebTextureRequest(thumbKey, this.GetPreviewThumbnailCallback);
            _iconManager.GetIcon(iconReq);
        }

        private void PrintButtonClickedHandler()
        {
            // The activity to print is picked by the same difficulty index that chose the preview.
            IActivityInfo info = _printPreviewActivities[this.View.SelectedPrintableDifficulty];

            string paperUrl = AppData.ServerURI + info.Image;

            string domain = WebServicesWrapper.instance.GetDomainWithKey(CYDAVIK.WebServices.V1.ServicesWrapperBase.DomainKey.RealCdnRootUrl);
            string relativePath = info.Image;
            // One leading slash is dropped because Path.Combine returns the second part alone when
            // it is rooted. For example, "/a/b.pdf" becomes "a/b.pdf" and is appended to the CDN
            // domain.
            if (relativePath.StartsWith("/"))
            {
                relativePath = relativePath.Substring(1);
            }
            string url = System.IO.Path.Combine(domain, relativePath);

            MobilePluginControl.instance.SendToPrinter_URL(url, false);
        }

        private void OnGetActivityGroupInfoSuccess(CYDAVIKWebServicesResponse<GetActivityGroupPayload> response)
        {
            // The group's activities replace anything already listed, keeping their order as the
            // difficulty levels.
            _printPreviewActivities.Clear();

            IGetActivityGroupInfo info = response.m_payload;
            for (int i = 0; i < info.ActivityInfos.Length; i++)
            {
                _printPreviewActivities.Add(info.ActivityInfos[i]);
            }

            // Index 0 is loaded because IsDifficultySelectionVisible already reset the selection
            // to the first level.
            this.GetPrintPreviewImage(0);
        }

        private void OnGetActivityGroupInfoFailure()
        {
        }

        private void OnGetActivityGroupInfoTimeout()
        {
        }

        private void GetPreviewThumbnailCallback(string thumbKey, Texture2D thumb)
        {
            // The key is ignored. The view takes ownership of the texture and destroys the one it
            // replaces.
            this.View.SetPreviewImage(thumb);
        }
    }
}
