/*
 * Controls the prize popup shown after a lesson. A ShowPrizesPopupCommand opens it either on the
 * already-claimed gift box or on a selection of up to six prize slots. Selecting a slot arrives as
 * a PrizesPopupSelectedPrizeChangedCommand that records the prize and shows its image. Confirming
 * sends the lesson completion to the server, and on success the controller stores the new prize in
 * the user data, dispatches LessonCompleteCommand and configures the go-to-shop button. Continue
 * closes the popup and moves the avatar forward, and go-to navigates to the prize's shop scene.
 */
using System;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Core;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Payload;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using Object = UnityEngine.Object;
using CYDAVIK.LearningPath.V2.Utils;

namespace CYDAVIK.LearningPath.V2
{
    public class PrizePopupViewController : LearningPathViewControllerBase<IPrizePopupView>,
                                            IPrizePopupViewController
    {
        /// <summary>
        /// Analytics labels for the already-claimed view; the three constants below are used for
        /// the first-time prize view.
        /// </summary>
        private const string URL_CLAIMED = "native member::native learning path::native learning path::native learning path already have prize";
        private const string AREA_CLAIMED = "native member::native learning path";
        private const string PAGE_DETAIL_CLAIMED = "native member::native learning path::native learning path::native learning path already have prize";

        private const string URL = "native member::native learning path::native learning path::native lesson complete popup";
        private const string AREA = "native member::native lesson complete popup";
        private const string PAGE_DETAIL = "native member::native learning path::native learning path::native lesson complete popup";

        [Inject]
        private IApiProxy _apiProxy;

        [Inject]
        private IIconManager _iconManager;

        [Inject]
        private ILearningPathEnvironmentService _environmentService;

        [Inject]
        private ICommandDispatcher _commandDispatcher;

        [Inject]
        private IAnalyticsDispatcher _analyticsDispatcher;

        [Inject]
        private IAvatarNavigatonController _avatarNavigationController;

        private ILessonPrizeInfo _selectedPrize;
        /// <summary>
        /// One controller per prize container in the view; the size matches the six PrizePanelPrize
        /// slots.
        /// </summary>
        private readonly IPrizePopupItemViewController[] _items = new IPrizePopupItemViewController[6];
        /// <summary>
        /// Set when a claimed prize has a shop to navigate to, and read by the go-to button
        /// handler.
        /// </summary>
        private PrizeGoToButtonHelper.NavInfo _navInfo;

        /// <summary>
        /// Must run before any show command or teardown, since both index into _items without null
        /// checks.
        /// </summary>
        public void Init()
        {
            _commandDispatcher.AddListener<ShowPrizesPopupCommand>(ShowPrizesPopupHandler);
            _commandDispatcher.AddListener<PrizesPopupSelectedPrizeChangedCommand>(PrizesPopupSelectedPrizeChangedHandler);
            _items[0] = CreateViewOn<IPrizePopupItemViewController>(View.PrizePanelPrize1);
            _items[1] = CreateViewOn<IPrizePopupItemViewController>(View.PrizePanelPrize2);
            _items[2] = CreateViewOn<IPrizePopupItemViewController>(View.PrizePanelPrize3);
            _items[3] = CreateViewOn<IPrizePopupItemViewController>(View.PrizePanelPrize4);
            _items[4] = CreateViewOn<IPrizePopupItemViewController>(View.PrizePanelPrize5);
            _items[5] = CreateViewOn<IPrizePopupItemViewController>(View.PrizePanelPrize6);
        }

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
            View.PopupCloseCompleteCallback = PrizesPopupCloseCompleteCallback;
            View.GiftBoxContinueButtonOnClickCallback = GiftBoxContinueButtonHandler;
            View.GiftSelectionButtonOnClickCallback = GiftSelectionButtonOnClick;
            View.GiftBoxGoToButtonOnClickCallback = GiftBoxGoToButtonHandler;
            // The popup starts hidden; AnimateUp reactivates it.
            View.gameObject.SetActive(false);
        }

        public override void OnViewDestroy()
        {
            _commandDispatcher.RemoveListener<ShowPrizesPopupCommand>(ShowPrizesPopupHandler);
            Cleanup();
        }

        private void PrizesPopupCloseCompleteCallback()
        {
            // The hidden signal fires on close-animation completion, pairing with PopupShownSignal
            // dispatched when the selection popup opens.
            _commandDispatcher.Dispatch(new PopupHiddenSignal());
        }

        private void PrizesPopupSelectedPrizeChangedHandler(PrizesPopupSelectedPrizeChangedCommand cmd)
        {
            // Stored even if showing the image throws, so confirmation still uses the latest
            // selection.
            _selectedPrize = cmd.PrizeInfo;
            try
            {
                View.SetGiftBoxPrizeImage(cmd.Image);
            }
            catch(Exception e)
            {
                Debug.Log(e);
            }
        }

        private void Cleanup()
        {
            _selectedPrize = null;
            _navInfo = null;
            _items[0].Reset();
            _items[1].Reset();
            _items[2].Reset();
            _items[3].Reset();
            _items[4].Reset();
            _items[5].Reset();
        }

        private void ShowPrizesPopupHandler(ShowPrizesPopupCommand cmd)
        {
            var lesson = cmd.Lesson;
            // Treated as claimed when the lesson flag is set or the user data already holds a
            // prize for this lesson id.
            if(lesson.HasPrizeBeenClaimed || _environmentService.CurrentEnvironment.UserInfo.TryGetLessonPrize(lesson.Id, out var p))
            {
                // Lesson Prize Already Claimed
                var id = lesson.Id;
                // The flag can be set with no stored prize; the lookup then fails and no image is
                // requested.
                if(_environmentService.CurrentEnvironment.UserInfo.TryGetLessonPrize(id, out var claimedLessonPrize))
                {
                    _selectedPrize = claimedLessonPrize;
                    _iconManager.GetIcon(new WebTextureRequest(claimedLessonPrize.Image, PrizeImageLoadedCallback));
                }

                // With no stored prize, navInfo stays null and the go-to button is hidden below.
                _navInfo = claimedLessonPrize != null ? PrizeGoToButtonHelper.GetNavScene(claimedLessonPrize.Shop) : null;
                View.IsGoToButtonVisible = _navInfo == null;
                if(_navInfo == null)
                {
                    View.IsGoToButtonVisible = false;
                }
                else
                {
                    View.IsGoToButtonVisible = true;
                    View.SetGoToButtonText(_navInfo.ButtonText);
                }

                // Opens on the gift-box panel with the claimed title.
                View.AnimateUp(true);

                var data = new ViewAnalyticsEvent(URL_CLAIMED, AREA_CLAIMED, PAGE_DETAIL_CLAIMED);
                _analyticsDispatcher.SendPageView(data);
                // The null-conditional keeps this call working when no stored prize was found; the
                // name part is then empty.
                _analyticsDispatcher.SendLinkClick($"native learning path:native empty prize box:{claimedLessonPrize?.Name}");
            }
            else
            {
                // Show Prize Popup
                var prizes = lesson.Prizes;
                // Each prize fills the slot at the same index, so this loop expects no more than
                // six prizes.
                for(int i = 0; i < prizes.Length; i++)
                {
                    _items[i].Init(prizes[i]);
                }
                // Slots beyond the prize count are cleared, so they do not keep a previous lesson's prizes.
                for(int i = prizes.Length; i < _items.Length; i++)
                {
                    _items[i].Reset();
                }

                // Opens on the selection panel; the gift box is shown later, after confirmation.
                View.AnimateUp(false);

                var data = new ViewAnalyticsEvent(URL, AREA, PAGE_DETAIL);
                _analyticsDispatcher.SendPageView(data);
                _analyticsDispatcher.SendLinkClick($"native learning path:native prize box:{lesson.Name}");
                _commandDispatcher.Dispatch(new PopupShownSignal());
            }
        }

        private void GiftSelectionButtonOnClick()
        {
            // Confirm Prize and send a request to server
            var prize = _selectedPrize;
            // Cleared before the request so a second tap cannot send the same prize twice. The
            // lesson flag is set from the local copy when the request succeeds.
            _selectedPrize = null;
            if(prize == null)
            {
                return;
            }

            // Request to server to set lesson as complete
            _apiProxy.CompleteBiomeLesson(prize.Lesson, prize, response =>
            {
                prize.Lesson.HasPrizeBeenClaimed = true;
                OnCompleteBiomeLessonSuccess(response);
            }, OnCompleteBiomeLessonFail, OnCompleteBiomeLessonTimeOut);
        }

        private void GiftBoxContinueButtonHandler()
        {
            View.AnimateDown();
            // The avatar is advanced while the close animation plays, before the close command
            // goes out.
            _avatarNavigationController.MoveToNextIndex();
            _commandDispatcher.Dispatch(new ClosePrizesPopupCommand());
        }

        private void GiftBoxGoToButtonHandler()
        {
            // The go-to button is made visible only when _navInfo is non-null, so this handler
            // relies on that state.
            var cmd = new NavigationEventRequestedSC(_navInfo.SceneKey, null);
            Transmitter.instance.Send(cmd);
        }

        private void PrizeImageLoadedCallback( string key, Texture2D tex )
        {
            // Exceptions while setting the image are logged, so a failed image update does not
            // break the caller.
            try
            {
                View.SetGiftBoxPrizeImage( tex );
            }
            catch(Exception e)
            {
                Debug.Log( e );
            }
        }

        private void OnCompleteBiomeLessonSuccess(CYDAVIKWebServicesResponse<CompleteBiomeLessonPayload> response)
        {
            Debug.Log("Complete lesson success");
            if(_selectedPrize != null)
            {
                _selectedPrize.Lesson.HasPrizeBeenClaimed = true;
            }
            // Update global user data with new prize
            var newPrize = response.m_payload.Prize;
            // The prize is stored under the environment's current point lesson id, not the id of
            // the confirmed prize's lesson.
            var id = _environmentService.CurrentEnvironment.CurrentPoint.Lesson.Id;
            _environmentService.CurrentEnvironment.UserInfo.SetLessonPrize(id, newPrize);

            // Dispatched before the go-to button is configured, so listeners react even if the
            // shop lookup below throws.
            _commandDispatcher.Dispatch(new LessonCompleteCommand());
            try
            {
                var shop = newPrize.Shop;
                // A null result hides the go-to button and logs an error, and any exception is
                // caught and logged.
                _navInfo = PrizeGoToButtonHelper.GetNavScene(shop);
                if(_navInfo != null)
                {
                    View.IsGoToButtonVisible = true;
                    View.SetGoToButtonText(_navInfo.ButtonText);
                }
                else
                {
                    View.IsGoToButtonVisible = false;
                    Debug.LogError("PrizePopupViewController.OnCompleteBiomeLessonSuccess - navInfoIsNull");
                }
            }
            catch(Exception e)
            {
                Debug.LogError(e);
            }
        }

        private void OnCompleteBiomeLessonFail()
        {
            Debug.LogError("PrizePopupViewController.OnCompleteBiomeLessonFail");
        }

        private void OnCompleteBiomeLessonTimeOut()
        {
            Debug.LogError("PrizePopupViewController.OnCompleteBiomeLessonTimeout");
        }
    }
}
