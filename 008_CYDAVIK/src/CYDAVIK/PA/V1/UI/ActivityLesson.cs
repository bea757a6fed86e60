/*
 * Row for one assigned activity, created from a tablet prefab. Initialize fills in the name, a
 * completion line and the done checkmark, and builds the icon URL from the CDN root domain, but
 * does not download the icon. LoadImage fetches the icon with WWW into the raw image. RemoveImage
 * drops the texture and resets the flag, so a later LoadImage downloads it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using CYDAVIK.WebServices.V1;
using static CYDAVIK.WebServices.V1.ServicesWrapperBase;
namespace CYDAVIK.PA.V1.UI
{
    public class ActivityLesson : MonoBehaviour
    {
        public const string PREFAB_NAME_TABLET = "Tablet/ActivityLessonTablet";

        [SerializeField]
        private Text m_dateActivity;

        public Text dateActivity
        {
            get
            {
                return m_dateActivity;
            }
        }

        [SerializeField]
        private TextMeshProUGUI m_labelActivity;

        public TextMeshProUGUI labelActivity
        {
            get
            {
                return m_labelActivity;
            }
        }

        [SerializeField]
        private Image m_imageDoneActivity;

        public Image imageDoneActivity
        {
            get
            {
                return m_imageDoneActivity;
            }
        }

        [SerializeField]
        private Sprite m_spriteCheckmark;

        [SerializeField]
        private RawImage m_activityImage;


        public static ActivityLesson Create(Transform parent)
        {
            string prefabName = PREFAB_NAME_TABLET;
            GameObject go = Instantiate(Resources.Load(prefabName)) as GameObject;
            ActivityLesson popup = go.GetComponent<ActivityLesson>();
            RectTransform rt = go.GetComponent<RectTransform>();
            // Parents without keeping world position, so the prefab's local layout applies under
            // the new parent.
            rt.SetParent(parent, false);

            return popup;
        }

        /// <summary>
        /// Set only after a successful download, so a failed download leaves it false and the next
        /// LoadImage retries.
        /// </summary>
        bool isImageLoaded = false;

        string imagePath = string.Empty;

        public void Initialize(AssignActivityInfo assignActivity)
        {
            m_labelActivity.text = assignActivity.m_activityName;

            if (assignActivity.m_isCompleted)
            {
                // Month, then day, then four-digit year; in a .NET custom format, '/' becomes the
                // current culture's date separator.
                m_dateActivity.text = "Completed " + assignActivity.completedDate.ToString("MM/dd/yyyy");

                m_imageDoneActivity.gameObject.SetActive(true);
            }
            else
            {
                m_dateActivity.text = "Not started";
                m_imageDoneActivity.gameObject.SetActive(false);
            }

            // Only stored here; calling LoadImage before Initialize would request the empty
            // initial path.
            imagePath = WebServicesWrapper.instance.GetDomainWithKey(DomainKey.CdnRootUrl) + "/" + assignActivity.m_iconPath;

            gameObject.name = assignActivity.m_activityName;
        }

        IEnumerator LoadImage(string imagePath)
        {
            if (isImageLoaded == true)
            {
                yield break;
            }
            
            WWW imageLoader = new WWW(imagePath);
            yield return imageLoader;

            // On error the texture is left unchanged and the loaded flag stays false.
            if (!string.IsNullOrEmpty(imageLoader.error))
            {
                Debug.LogError(imageLoader.error);
                yield break;
            }

            m_activityImage.texture = imageLoader.texture;
            isImageLoaded = true;
        }

        

        private void OnEnable()
        {
        }

        public void LoadImage()
        {
            if (!isImageLoaded)
            {
                StartCoroutine(LoadImage(imagePath));
            }
        }

        public void RemoveImage()
        {
            if (isImageLoaded)
            {
                isImageLoaded = false;
                m_activityImage.texture = null;
                // Unloads assets that have no remaining references, which can include the texture
                // just released.
                Resources.UnloadUnusedAssets();
            }
        }
    }
}
