/*
 * A list row for one activity that shows its label, a remote icon and a completion checkmark, and
 * opens the activity when clicked. Awake injects the row's services from the assessment context
 * and wires the button. OnEnable reads ActivityInfo to request the icon, and the resolver calls
 * back into Setup. Disabling frees the sprite that Setup created. Destroying the row also tells
 * the pool manager that it is gone.
 */
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.KrakenIoc.Core.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Assessments.V1.MyActivity
{
    public class MyActivityActivityListElement : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;

        [SerializeField] 
        private GameObject _checkmark;
        
        [SerializeField] 
        private TMP_Text _label;

        [SerializeField]
        private Button _button;
        
        [Inject]
        private IRemoteAssetResolver _remoteAssetResolver;

        [Inject]
        private IAssessmentNavigationService _navigationService;

        public int AssessmentId { get; set; }
        public ActivityData ActivityInfo { get; set; }
        public string Label { get { return _label.text; } set { _label.text = value; } }

        private void Awake()
        {
            // Injection has to happen here because OnEnable, which runs after Awake, uses
            // _remoteAssetResolver.
            Context.GetContext<AssessmentContext>().Container.Injector.Inject(this);
            _button.onClick.AddListener(this.StartActivity);
        }
        
        private void StartActivity()
        {
            // Only when the current scene is AssessmentsMain is the assessment id stored under
            // SkillIndex in the navigation parameters.
            if (SceneLoader.instance.currentSceneName == "AssessmentsMain")
            {
                // An existing key is overwritten, because Add would throw on a duplicate key.
                if (SceneLoader.instance.navigateParameters.ContainsKey("SkillIndex"))
                {
                    SceneLoader.instance.navigateParameters["SkillIndex"] = AssessmentId.ToString();
                }
                else
                {
                    SceneLoader.instance.navigateParameters.Add("SkillIndex", AssessmentId.ToString());
                }
            }
            
            _navigationService.NavigateToActivity(ActivityInfo.Url, ActivityInfo.LessonId);
        }

        /// <summary>
        /// Callback for the image resolver. It wraps the whole texture in a sprite with a
        /// bottom-left pivot and reveals the icon. A null texture, or a missing Image, leaves the
        /// icon as it was. The checkmark follows the activity's completion flag in either case.
        /// </summary>
        private void Setup(Texture2D icon)
        {
            if (icon != null && _icon != null)
            {
                _icon.sprite = Sprite.Create(icon, new Rect(0.0f, 0.0f, icon.width, icon.height), Vector2.zero);
                _icon.preserveAspect = true;
                _icon.color = Color.white;
                _icon.gameObject.SetActive(true);
            }
            
            if (_checkmark != null)
            {
                _checkmark.SetActive(ActivityInfo.IsCompleted);
            }
        }

        private void OnDisable()
        {
            if (_icon != null)
            {
                _icon.color = Color.clear;
                // The sprite was created in Setup, so it is destroyed here to free it. Destroying
                // a sprite leaves its texture alone.
                Destroy(_icon.sprite);
                _icon.sprite = null;
            }
        }

        private void OnEnable()
        {
            // The checkmark stays hidden until Setup sets it from the loaded data.
            _checkmark.SetActive(false);
            if (ActivityInfo != null)
            {
                // IconOrginal is preferred, and Icon is the fallback when it is null or empty. The
                // chosen path is appended to the CDN root after a slash.
                string icon = string.IsNullOrEmpty(ActivityInfo.IconOrginal) ? ActivityInfo.Icon : ActivityInfo.IconOrginal;
                _remoteAssetResolver.ResolveImage(WebServices.V1.WebServicesWrapper.instance.GetDomainWithKey(WebServices.V1.ServicesWrapperBase.DomainKey.CdnRootUrl) + "/" + icon, Setup);
            }
        }

        private void OnDestroy()
        {
            this.OnDisable();
            // Passing true keeps the pool from putting this destroyed object back into its
            // available list.
            MyActivityObjectPoolManager.Instance.ReleaseGameObject<MyActivityActivityListElement>(this.gameObject, true);
        }

        private void OnBecomeInvisible()
        {
            this.OnDisable();
        }

        private void OnBecomeVisible()
        {
            this.OnEnable();
        }
    }
}
