/*
 * Drives a segmented progress bar with a walking avatar, reacting to commands from the dispatcher.
 * The constructor subscribes to three command types and OnViewDestroy unsubscribes them. The first
 * ChangeProgressBarCommand builds the bar: it lays out the dividers, sizes the bar, loads the
 * avatar sprites and hooks Completion onto the skill transition's OnBegin. Each command then goes
 * to Change, which tweens the fill and the avatar. Completion plays the finishing animation and,
 * 2.25 seconds later, hides the bar and calls Destroy. Destroy unhooks the transition and clears
 * _built, so the next command builds the bar again.
 */
using CYDAVIK.AE.V1;
using CYDAVIK.Assessments.UI;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.Core;
using CYDAVIK.Assessments.V1.UI;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
    public class ProgressBarViewController :
        ASMTViewController<IProgressBarView>,
        IProgressBarViewController
    {
        /// <summary>
        /// Set at the end of Build and cleared by Destroy. While it is false, the next
        /// ChangeProgressBarCommand rebuilds the whole bar.
        /// </summary>
        private bool _built;
        private int _totalItems;
        /// <summary>
        /// Last itemsComplete value shown. A value of -1 marks the first Change after a Build,
        /// which snaps to position instead of animating.
        /// </summary>
        private int _previosItem;


        /// <summary>
        /// Horizontal distance between neighbouring dividers. It also sets the fill width and the
        /// avatar's x offset per completed item.
        /// </summary>
        private float _divisorInterval;
        /// <summary>
        /// Slot 0 is the template divider from the view config. The other slots hold copies that
        /// Build creates and later destroys.
        /// </summary>
        private GameObject[] _divisorObjects;

        private float _barHeight;

        /// <summary>
        /// Cached across rebuilds and cleared only by ResetAvatar, so a new family member's sprites
        /// get loaded again.
        /// </summary>
        private Sprite[] _avatarSpriteSheet;

        private float _fullBarWidth;

        private readonly IAssetFactory _assetFactory;
        private IProfileService _profileService;
        private ICommandDispatcher _commandDispatcher;

        /// <summary>
        /// An alpha of zero makes an image with this color invisible. It hides the avatar when no
        /// sprite sheet is available.
        /// </summary>
        private Color _colorInvisible = new Color(255, 255, 255, 0);

        private IAssessmentExperienceViewController _experienceViewController;

        /// <summary>
        /// Added as a blocker on the skill transition in Build and removed in Destroy.
        /// </summary>
        private AssessmentLoadingProcess _beforeSkillTransition = new AssessmentLoadingProcess();

        private ProgressBarViewController(IAssetResolver assetResolver,
            IAssetFactory assetFactory,
            IProfileService profileService,
            ICommandDispatcher commandDispatcher,
            IAssessmentExperienceViewController experienceViewController)
        {
            _assetFactory = assetFactory;
            _profileService = profileService;
            _commandDispatcher = commandDispatcher;
            // These three subscriptions must stay paired with the RemoveListener calls in
            // OnViewDestroy.
            _commandDispatcher.AddListener<ChangeProgressBarCommand>(ProgressBarChangeRequested);
            _commandDispatcher.AddListener<AssessmentFamilyMemberChangedCommand>(ResetAvatar);
            _commandDispatcher.AddListener<AssessmentLifecycleUpdateCommand>(AssessmentLifecycleUpdated);
            _experienceViewController = experienceViewController;
        }

        public override void OnViewDestroy()
        {
            _commandDispatcher.RemoveListener<ChangeProgressBarCommand>(ProgressBarChangeRequested);
            _commandDispatcher.RemoveListener<AssessmentFamilyMemberChangedCommand>(ResetAvatar);
            _commandDispatcher.RemoveListener<AssessmentLifecycleUpdateCommand>(AssessmentLifecycleUpdated);
        }

        private void ProgressBarChangeRequested(ChangeProgressBarCommand command)
        {
            // Build gets at least 1 item, but Change gets the raw total. With zero questions,
            // Change then logs the mismatch warning. itemsComplete is the answered count minus
            // one, so 3 answered questions give 2.
            int qTotal = Mathf.Max(command.totalQuestions, 1);
            if (!_built)
            {
                this.Build(command.responsedQuestions - 1, qTotal);
            }

            this.Change(command.responsedQuestions - 1, command.totalQuestions);
        }

        private void ResetAvatar(AssessmentFamilyMemberChangedCommand cmd)
        {
            _avatarSpriteSheet = null;
        }
        
        void AssessmentLifecycleUpdated(AssessmentLifecycleUpdateCommand command)
        {
            // Skipping hides the bar and unhooks the transition right away, so Completion never
            // runs.
            if(command.Status == AssessmentLifecycleStatus.Skip)
            {
                HideBar();
                Destroy();
            }
        }

        void Build(int itemsComplete, int itemsTotal)
        {            
            _experienceViewController.CompleteSkillTransition.OnBegin += Completion;
            _experienceViewController.CompleteSkillTransition.AddBlocker(_beforeSkillTransition);
            
            // Reset so that the first Change after this Build places the fill and avatar without
            // animating.
            _previosItem = -1;
            this.View.Spawn();

            _totalItems = itemsTotal;

            var barParent = this.View.Config.FullBar.parent.GetComponent<RectTransform>();
            _fullBarWidth = barParent.rect.width;

            Vector2 fullBarSize = this.View.Config.FullBar.sizeDelta;
            
            // Below 10 items, spacing stays at one tenth of the usable width and the bar shrinks
            // instead. Example: parent width 1000, caps 50 and 50, star buffer 100, 4 items gives
            // interval 80 and a bar width of 4*80+200 = 520. With 20 items the interval is 40 and
            // the bar keeps its full width of 1000.
            if (itemsTotal < 10)
            {
                _divisorInterval = (_fullBarWidth - View.Config.WidthCapLeft - View.Config.WidthCapRight - View.Config.WidthStarBuffer) / 10;

                fullBarSize.x = _divisorInterval * itemsTotal + View.Config.WidthCapLeft + View.Config.WidthCapRight + View.Config.WidthStarBuffer;
            }
            else
            {
                _divisorInterval =
                    (_fullBarWidth - View.Config.WidthCapLeft - View.Config.WidthCapRight - View.Config.WidthStarBuffer) / itemsTotal;

                fullBarSize.x = _fullBarWidth;
            }

            this.View.Config.FullBar.sizeDelta = fullBarSize;

            // Divider copies from an earlier build are destroyed. Index 0 is skipped because it is
            // the config's own template divider, which is reused.
            if (_divisorObjects != null)
            {
                for (int i = 1; i < _divisorObjects.Length; ++i)
                {
                    UnityEngine.GameObject.Destroy(_divisorObjects[i].gameObject);
                }
            }

            if (itemsTotal > 0)
            {
                _divisorObjects = new GameObject[itemsTotal];
                _divisorObjects[0] = View.Config.Divider;
            }
            
            Transform divHolder = View.Config.Divider.transform.parent;
            
            // Copies start at count 1, so the template stays at its prefab position and each copy
            // sits count intervals to its right.
            for (int count = 1; count < itemsTotal; ++count)
            {
                var instanceObject = this._assetFactory.Instantiate(View.Config.Divider);
                instanceObject.transform.SetParent(divHolder, false);

                RectTransform rectTransform = instanceObject.GetComponent<RectTransform>();
                rectTransform.localPosition = new Vector2(_divisorInterval * count, 0);

                _divisorObjects[count] = instanceObject;
            }

            // Marks the dividers for items already done at build time. When itemsComplete is -1
            // (nothing answered), the loop does not run.
            for (int index = 0; index < itemsComplete; ++index)
            {
                SetDividerGreen(index);
            }

            // The fill height is read before the width is zeroed. Every later size tween reuses
            // this height.
            _barHeight = View.Config.CenterFill.rect.height;
            View.Config.CenterFill.sizeDelta = new Vector2(0f, _barHeight);

            // A cached sheet is applied right away. Otherwise the avatar is hidden while its data
            // loads, and AvatarSpriteSheetLoaded shows it again.
            if (_avatarSpriteSheet == null)
            {
                if (!_profileService.AvatarLoading.HasData)
                {
                    this.View.Config.AvatarAnimation.gameObject.SetActive(false);
                }

                _profileService.AvatarLoading.CallWhenHasData(AvatarSpriteSheetLoaded);
            }
            else
            {
                ApplySpriteSheet();
            }

            this._built = true;
        }

        // Called when the avatar sprite sheet is loaded.
        private void AvatarSpriteSheetLoaded()
        {
            // If the texture is null, the avatar image is made transparent and _avatarSpriteSheet
            // stays null. StopAvatarAnimation then skips restoring the forward-facing sprite.
            Texture2D userAvatarSpriteSheet = _profileService.UserAvatarSpriteSheet;
            if (userAvatarSpriteSheet == null)
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Experience, "User avatar sprite sheet is null");
                this.View.Config.AvatarAnimation.Image.color = this._colorInvisible;
            }
            else
            {
                _avatarSpriteSheet = UIUtils.SplitToSprites(userAvatarSpriteSheet,
                    this.View.Config.SpriteSheetRows, this.View.Config.SpriteSheetCols);
                this.View.Config.AvatarAnimation.gameObject.SetActive(true);

                ApplySpriteSheet();
            }
        }

        // Apply Sprites to the view.
        private void ApplySpriteSheet()
        {
            // Apply walking row to Animation Clip
            Sprite[] walkingSpriteData = new Sprite[View.Config.SpriteSheetCols];
            // The sprite array is indexed row by row. With 8 columns and walk row 2, frames 16 to
            // 23 form the walking clip.
            int indexFromWalkingRow = View.Config.SpriteSheetRowWalkIndex * View.Config.SpriteSheetCols;

            for (int i = 0; i < View.Config.SpriteSheetCols; i++)
            {
                walkingSpriteData[i] = _avatarSpriteSheet[indexFromWalkingRow + i];
            }

            View.Config.AvatarAnimation.SetSprites(walkingSpriteData);

            // Apply and Display LookingForward Sprite
            View.Config.AvatarAnimation.Image.sprite = _avatarSpriteSheet[View.Config.SpriteLookForwardFrame];
        }

        /// <summary>
        /// A mismatched total is only logged and the update still goes ahead.
        /// </summary>
        void Change(int itemsComplete, int itemsTotal)
        {
            if (itemsTotal != _totalItems)
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Experience, "Total items for progress bar does not match!");
            }

            // A repeated command with the same count is ignored, so the same step is never
            // animated twice.
            if (itemsComplete == _previosItem)
            {
                return;
            }

            if (_previosItem == -1) // First setup 
            {
                // Move Mask Through Bar - Showing Amount of BubbleOuts
                View.Config.CenterFill.DOSizeDelta(new Vector2(
                    _divisorInterval * itemsComplete, _barHeight), 0f);

                // Move Avatar/Astronaut Through Bar
                View.Config.AvatarRoot.DOLocalMoveX(_divisorInterval * itemsComplete, 0f);
            }
            else
            {
                // Move Mask Through Bar - Showing Amount of BubbleOuts
                View.Config.CenterFill.DOSizeDelta(new Vector2(
                        _divisorInterval * itemsComplete, _barHeight), 0.9f)
                    .SetDelay(0.1f);

                // The walk cycle is stopped after 0.88 seconds, close to the end of the 0.1 second
                // delay plus the 0.9 second move.
                View.Config.AvatarAnimation.Play();
                MovementEffects.Timing.CallDelayed(0.88f, StopAvatarAnimation);

                // Move Avatar/Astronaut Through Bar
                if (itemsComplete != itemsTotal)
                {
                    // When itemsComplete equals the total, the avatar is not moved here. The final
                    // move is left to Completion.
                    View.Config.AvatarRoot.DOLocalMoveX(_divisorInterval * itemsComplete, 0.9f)
                        .SetDelay(0.1f);
                }
            }

            if (itemsComplete > 0)
            {
                // itemsComplete must not exceed the divider count, because SetDividerGreen indexes
                // _divisorObjects directly.
                SetDividerGreen(itemsComplete - 1);
            }

            _previosItem = itemsComplete;
        }

        /// <summary>
        /// Fills the divider at index and up to three before it. For example, index 5 fills
        /// dividers 2 to 5 and index 1 fills 0 to 1. The index must be below the divider count.
        /// </summary>
        void SetDividerGreen(int index)
        {
            var startIndex = Mathf.Max(0, index - 3);
            for (var i = startIndex; i < index + 1; i++)
            {
                var image = _divisorObjects[i].GetComponent<Image>();
                if (image != null)
                {
                    image.sprite = View.Config.DividerFull;
                }
            }
        }
        
        /// <summary>
        /// Runs when the skill transition begins. It moves the fill and avatar past the last
        /// divider into the star area. Example: interval 80, 4 items, buffer 100 gives a target of
        /// 416. The avatar jump is chained to the end of the move.
        /// </summary>
        void Completion()
        {
            // Move Mask Through Bar - Showing Amount of BubbleOuts
            View.Config.CenterFill.DOSizeDelta(new Vector2(
                    _divisorInterval * _totalItems + View.Config.WidthStarBuffer - 4, _barHeight), 0.9f)
                .SetDelay(0.1f);

            // Move Avatar/Astronaut Through Bar
            View.Config.AvatarRoot.DOLocalMoveX(_divisorInterval * _totalItems + View.Config.WidthStarBuffer - 4, 0.9f)
                .SetDelay(0.1f)
                .OnComplete(AvatarJump);

            View.Config.AvatarAnimation.Play();
            MovementEffects.Timing.CallDelayed(0.88f, StopAvatarAnimation);

            // The gold star moves to a persistent parent and keeps its world position, so it stays
            // on screen after HideBar disables the bar.
            View.Config.GoldStar.transform.SetParent(View.Config.TopParentPersisted.transform, true);
            View.Config.GoldStar.transform.SetSiblingIndex(1);

            View.Config.GoldStar.GetComponent<DoTweenScale>().Play();
            View.Config.GoldStar.GetComponent<DoTweenRotate>().Play();

            foreach (var doColor in View.Config.GoldStar.GetComponents<DoTweenColor>())
            {
                doColor.Play();
            }

            // Every divider turns gold, whether or not it was green before.
            for (int i = 0; i < _divisorObjects.Length; i++)
            {
                var image = _divisorObjects[i].GetComponent<Image>();
                if (image != null)
                {
                    image.sprite = View.Config.DividerGold;
                }
            }

            // Both calls fire after the finishing tweens have had time to play. Destroy then lets
            // a later command build a fresh bar.
            MovementEffects.Timing.CallDelayed(2.25f, HideBar);
            MovementEffects.Timing.CallDelayed(2.25f, Destroy);
        }

        /// <summary>
        /// Resets the clip to frame 0 and then, if a sheet is loaded, shows the forward-facing
        /// frame in its place.
        /// </summary>
        void StopAvatarAnimation()
        {
            View.Config.AvatarAnimation.Pause();
            View.Config.AvatarAnimation.JumpToIndex(0);
            if (_avatarSpriteSheet != null)
            {
                View.Config.AvatarAnimation.Image.sprite =
                    _avatarSpriteSheet[View.Config.SpriteLookForwardFrame];
            }
        }
        /// <summary>
        /// Called from the OnComplete of the final avatar move.
        /// </summary>
        void AvatarJump()
        {  
            View.Config.BlueStar.SetActive(false);
            
            View.Config.AvatarAnimation.GetComponent<DoTweenMove>().Play();
        }

        void HideBar()
        {
            View.Config.BarParentToBeDisabled.SetActive(false);
            View.Config.AvatarRoot.gameObject.SetActive(false);
        }

        /// <summary>
        /// Undoes only the hooks that Build added. The command listeners stay active until
        /// OnViewDestroy.
        /// </summary>
        void Destroy()
        {
            _experienceViewController.CompleteSkillTransition.OnBegin -= Completion;
            _experienceViewController.CompleteSkillTransition.RemoveBlocker(_beforeSkillTransition);
            _built = false;
        }
    }
}
