/*
 * Lets the learning path screen bind to the header, centre and footer widgets found under
 * "Content/UIPanel". Controllers fill the title and level labels through TitleText and
 * LevelInfoText. They register button actions with the Set…OnClickAction methods, and each of
 * these replaces any listener set before. Header fades go through a HeadingAnimationController,
 * which Init adds to the header container. Init must therefore run before HeaderFadeIn or
 * HeaderFadeOut.
 */
using CYDAVIK.IOC.V1.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.LearningPath.V2
{
    public class LearningPathUIView : IOC.V1.UI.View, ILearningPathUIView
    {
        /// <summary>
        /// The header's GameObject and its Animator both resolve from the same child path.
        /// </summary>
        [ChildReference("Content/UIPanel/HeaderContainer")]
        GameObject _headerContainer;
        [ChildReference("Content/UIPanel/HeaderContainer")]
        Animator _headerAnimator;
        [ChildReference("Content/UIPanel/CenterContainer")]
        public GameObject CenterContainer { get; protected set; }
        [ChildReference("Content/UIPanel/HeaderContainer/StaticHeader/BackButton")]
        Button _headerBackButton;
        [ChildReference("Content/UIPanel/HeaderContainer/StaticHeader/TitleButton")]
        Button _headerTitleButton;
        [ChildReference("Content/UIPanel/HeaderContainer/StaticHeader/TitleButton/ButtonContent/Label")]
        TMP_Text _titleButtonLabel;
        [ChildReference("Content/UIPanel/HeaderContainer/StaticHeader/PrintButton")]
        Button _printablesButton;
        [ChildReference("Content/UIPanel/HeaderContainer/DimmableHeader/LevelInfo/Label")]
        TMP_Text _headerLevelInfoLabel;
        [ChildReference("Content/UIPanel/FooterContainer/ProgressBar")]
        public GameObject ProgressBar { get; protected set; }
        [ChildReference("Content/UIPanel/FooterContainer")]
        GameObject _footerContainer;
        [ChildReference("Content/UIPanel/FooterContainer/ABCmouseButton")]
        public GameObject AbcMouseButton { get; protected set; }
        /// <summary>
        /// Created in Init. It stays null until then, so the fade methods depend on Init having
        /// run.
        /// </summary>
        HeadingAnimationController _animator;

        /// <summary>
        /// The controller passes this world position to the printables popup as its starting point.
        /// </summary>
        public Vector3 PrintButtonWorldPos { get { return _printablesButton.transform.position; } }

        public string TitleText
        {
            get { return _titleButtonLabel.text; }
            set { _titleButtonLabel.text = value; }
        }

        public string LevelInfoText
        {
            get { return _headerLevelInfoLabel.text; }
            set { _headerLevelInfoLabel.text = value; }
        }

        #region View

        public override void Init()
        {
            base.Init();

            _animator = _headerContainer.AddComponent<HeadingAnimationController>();
            // Both labels start empty until a controller supplies the environment name and the
            // lesson text.
            TitleText = string.Empty;
            LevelInfoText = string.Empty;
        }

        #endregion View

        #region Public Methods

        /// <summary>
        /// Every listener is removed first, so repeated calls never stack actions. Passing null
        /// leaves the button with no action.
        /// </summary>
        public void SetPrintablesButtonOnClickAction(UnityEngine.Events.UnityAction onClick)
        {
            _printablesButton.onClick.RemoveAllListeners();

            if (onClick == null)
                return;

            _printablesButton.onClick.AddListener(onClick);
        }

        public void SetTitleButtonOnClickAction(UnityEngine.Events.UnityAction onClick)
        {
            _headerTitleButton.onClick.RemoveAllListeners();

            if (onClick == null)
                return;

            _headerTitleButton.onClick.AddListener(onClick);
        }

        public void SetBackButtonOnClickAction(UnityEngine.Events.UnityAction onClick)
        {
            _headerBackButton.onClick.RemoveAllListeners();

            if (onClick == null)
                return;

            _headerBackButton.onClick.AddListener(onClick);
        }

        /// <summary>
        /// The view's own GameObject is turned on before the fade starts, so a hidden screen
        /// becomes visible before the header animates in.
        /// </summary>
        public void HeaderFadeIn()
        {
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            _animator.FadeIn();
        }

        public void HeaderFadeOut()
        {
            // The completion callback does nothing, so the header is left faded rather than
            // deactivated.
            _animator.FadeOut(OnFadeOutCompleteCallback);
        }

        /// <summary>
        /// Hiding the header and the footer deactivates their containers. No method in this view
        /// turns them back on.
        /// </summary>
        public void HideUiHeader()
        {
            _headerContainer.SetActive(false);
        }

        public void HideUiFooter()
        {
            _footerContainer.SetActive(false);
        }

        #endregion

        #region Animation Methods

        void OnFadeOutCompleteCallback()
        {
        }

        #endregion Animation Methods
    }
}
