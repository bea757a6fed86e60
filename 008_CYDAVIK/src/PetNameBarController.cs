using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using CYDAVIK.PetPark.V1.Interfaces.Modals;
using DG.Tweening;

/// <summary>
/// PetNameBarController
/// </summary>
public class PetNameBarController : ViewController<IPetNameBarView>, IPetNameBarController
{
    public event CYDAVIK.PetPark.V1.Interfaces.PetNameBarUpdateHandler PetNameUpdated;

    [Inject]
    private IPetParkModel _model;
    [Inject]
    private IPetParkAPIService _apiService;
    [Inject]
    private IPetParkAnalyticsService _analyticsService;
    [Inject]
    private IPetParkModalService _modalService;
    [Inject]
    private IPetParkController _petParkController;
    [Inject]
    private IPetParkAudioService _audioService;
    [Inject]
    private IPetParkConstants _constants;

    private GameObject _currentBadge;
    private PointerEventHandler _currentBadgePointerHandler;

    /// <summary>
    /// Constructor
    /// </summary>
    public PetNameBarController() : base()
    {
    }

    /// <summary>
    /// Called when the view is added to the stage, and all child references have been resolved.
    /// </summary>
    /// <param name="view">View instance.</param>
    public override void OnViewSetup(IView view)
    {
        base.OnViewSetup(view);

        SetupEventListeners();

        //set all Activity Badges to inactive
        foreach (Transform child in View.Badges)
        {
            child.gameObject.SetActive(false);
        }

        // Starts fully transparent so that the first Show fades the bar in.
        View.CanvasGroup.alpha = 0;
    }

    /// <summary>
    /// Sets up any event listeners used by this controller.
    /// </summary>
    private void SetupEventListeners()
    {
        View.PetNameField.onEndEdit.AddListener(OnPetNameEditEnd);

        // Add pointer handler to badge container for Activity Badge modal view.
        _currentBadgePointerHandler = View.Badges.gameObject.AddComponent<PointerEventHandler>();
        _currentBadgePointerHandler.OnTapAction += OnBadgeClicked;
    }

    /// <summary>Setups the name bar based on current pet data.</summary>
    /// <param name="currentLevel">Current level.</param>
    /// <param name="setupCompleteCallback">Setup complete callback.</param>
    public void Setup(string currentLevel = null, System.Action setupCompleteCallback = null)
    {
        IPetBadgeInfo badgeInfo = _model.ActivePet.BadgeInfo;

        // A null or empty level falls back to the active pet's badge level.
        currentLevel = string.IsNullOrEmpty(currentLevel) ? badgeInfo.Level : currentLevel;

        View.StarCollider.enabled = false;

        // The previous badge is hidden first so that at most one badge is visible at a time.
        if (_currentBadge != null)
        {
            _currentBadge.SetActive(false);
        }

        // Badge children have to be named exactly like the level strings, including their case.
        Transform levelBadge = View.Badges.Find(currentLevel);
        if (levelBadge != null)
        {
            _currentBadge = levelBadge.gameObject;
            _currentBadge.SetActive(true);
        }
        else
        {
            Debug.LogError("PetNameBarController: Populate:  Badge image not found in View.Badges container.");
        }

        char[] charArray = currentLevel.ToCharArray();
        // Throws on an empty level, which can happen when both the argument and the badge level
        // are empty.
        charArray[0] = char.ToUpper(charArray[0]);
        View.BadgeLevelText.text = new string(charArray);

        // Set pet name field
        View.PetNameField.text = _model.ActivePet.GivenName;

        // The callback runs before Show begins the fade, not after it finishes.
        if (setupCompleteCallback != null)
        {
            setupCompleteCallback();
        }

        Show();
    }

    /// <summary>Refreshes the name bar</summary>
    public void Refresh()
    {
        Setup(_model.ActivePet.BadgeInfo.Level);
    }

    /// <summary>Shows this instance.</summary>
    public void Show()
    {
        // DOKill(true) completes any running fade, including a Hide whose OnComplete would
        // otherwise deactivate the bar after it is shown.
        View.CanvasGroup.DOKill(true);

        View.GameObject.SetActive(true);
        View.CanvasGroup.DOFade(1f, _constants.UI_FADE_TIME);
    }

    /// <summary>Hides this instance.</summary>
    public void Hide()
    {
        // The fade out runs at half the fade-in time; Show kills this tween, so a later Show is
        // not undone by it.
        View.CanvasGroup.DOFade(0f, _constants.UI_FADE_TIME/2).OnComplete(() => { View.GameObject.SetActive(false); });
    }

    /// <summary>
    /// Plays a learning activity completed celebration animation.
    /// </summary>
    /// <param name="startWorldPosition">World position the celebration particles start from.</param>
    /// <param name="completeCallback">Called when the celebration has finished.</param>
    public void PlayLearningActivityCelebration(Vector3 startWorldPosition, System.Action completeCallback)
    {
        // Runs in LateUpdate; the star collider stays enabled until the particles have died out.
        Timing.RunCoroutine(WaitForCelebrationParticles(startWorldPosition, completeCallback), Segment.LateUpdate);

        View.StarCollider.enabled = true;
    }

    /// <summary>Waits for CelebrationParticles to play for duration.</summary>
    /// <returns></returns>
    private IEnumerator<float> WaitForCelebrationParticles(Vector3 startWorldPosition, System.Action completeCallback)
    {
        View.CelebrationParticles.transform.position = startWorldPosition;
        
        ParticleSystem ps = View.CelebrationParticles;
        ps.Play();

        _audioService.PlaySoundById(_constants.AUDIO_PET_LEARN_CELEBRATION);
        // Polls once per frame; a looping particle system would never end, and the callback would
        // never run.
        while (ps.IsAlive())
        {
            yield return 0;
        }

        View.StarCollider.enabled = false;

        if (completeCallback != null)
        {
            completeCallback();
            completeCallback = null;
        }
    }

    /// <summary>
    /// Called when the player completes editing the pet name field.
    /// </summary>
    /// <param name="newText">Pet name text field string.</param>
    private void OnPetNameEditEnd(string newText)
    {
        // A name that is only whitespace is rejected and the stored name is put back; a valid name
        // is sent untrimmed.
        if (!string.IsNullOrEmpty(newText.Trim()))
        {
            _apiService.SaveName(_model.ActivePet.PetItemId, newText, OnSavePetNameComplete, OnSavePetNameFailure);
        }
        else
        {
            View.PetNameField.text = _model.ActivePet.GivenName;
        }
    }

    /// <summary>
    /// Called when the pet name saving operation has completed.
    /// </summary>
    /// <param name="payload">Service payload.</param>
    private void OnSavePetNameComplete(IPetParkSaveNamePayload payload)
    {
        if (payload.Error == null)
        {
            _model.ActivePet.GivenName = payload.AcceptedName;
            _analyticsService.SendUpdateName(_model.ActivePet.Sku);
        }
        // The field is reset to the stored name even after a rejected save, showing the name the
        // server accepted.
        View.PetNameField.text = _model.ActivePet.GivenName;

        if (PetNameUpdated != null)
        {
            PetNameUpdated();
        }
    }

    /// <summary>
    /// Called when the pet name saving operation failed.
    /// </summary>
    private void OnSavePetNameFailure()
    {
        Debug.LogError("Failure while attempting to save pet name");
    }

    /// <summary>
    /// Called when the active activity completion badge is clicked on the pet name bar.
    /// </summary>
    private void OnBadgeClicked()
    {
        _modalService.ShowActivityBadgeModal(_model.ActivePet, OnBadgeModalAccepted, OnBadgeModalCanceled, View.Transform.root);
    }

    /// <summary>
    /// Called when the re-launch learning activity modal view is accepted.
    /// Visits the current learning activity.
    /// </summary>
    private void OnBadgeModalAccepted()
    {
        _petParkController.GoToNextActivity();
    }

    /// <summary>
    /// Called when the re-launch learning activity modal view is closed, or 'X' is clicked.
    /// Sends analytics.
    /// </summary>
    private void OnBadgeModalCanceled()
    {
        _analyticsService.SendPageViewPetArea();
    }

    /// <summary>Cleans up.</summary>
    private void Cleanup()
    {
        View.PetNameField.onEndEdit.RemoveListener(OnPetNameEditEnd);

        if(_currentBadgePointerHandler != null)
        {
            _currentBadgePointerHandler.OnTapAction -= OnBadgeClicked;
            _currentBadgePointerHandler = null;
        }
    }

    /// <summary>Called when this objects owning GameObject is destroyed.</summary>
    public override void OnViewDestroy()
    {
        base.OnViewDestroy();
    }
}
