/*
 * One activity icon inside a scrolled group. Create instantiates the prefab from Resources, and
 * Initialize stores the id, label, play count and icon URL and writes the cleaned label. The icon
 * texture loads lazily: each Update checks whether the icon sits inside its grandparent's rect.
 * The first time it does, with nothing loaded or loading, the icon asks the IconManager, and that
 * request is given OnIconLoaded to build the sprite. iconManager must be assigned before the icon
 * can become visible, because Update uses it.
 */
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Classroom.V1
{
    public class GroupActivityIcon : MonoBehaviour
    {
        public static readonly string PREFAB_NAME = "GroupActivityIcon";
        /// <summary>
        /// Star prefabs are named "Star_" + play count (for example "Star_3") and placed at local
        /// position (58, 0).
        /// </summary>
        private static readonly string STAR_PREFAB_NAME = "Star_";
        private static readonly Vector2 STAR_POS = new Vector2(58f, 0f);

        [SerializeField] private Image m_iconImage;
        [SerializeField] private Text m_bottomLabelText;

        protected string m_activityID;
        string m_iconText;
        string m_sound;
        int m_plays;

        string m_iconTextureUrl;

        /// <summary>
        /// m_isLoading blocks a repeat request on every frame while one is pending; m_isLoaded
        /// stops requests for good.
        /// </summary>
        bool m_isLoaded;
        bool m_isLoading;

        IconManager m_iconManager;
        public IconManager iconManager { get { return m_iconManager; } set { m_iconManager = value; } }

        // Overload for non-cydavik payload.
        public void Initialize(string iconTexture, string activityId, string url, string iconText, string sound, int plays)
        {
            m_activityID = activityId;
            m_iconText = iconText;
            m_plays = plays;
            PrepareTextLabel();
            m_iconTextureUrl = iconTexture;
        }

        public static GroupActivityIcon Create(Transform parent)
        {
            GameObject prefab = Resources.Load(PREFAB_NAME) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("Original prefab load failed!");
                return null;
            }

            GameObject instance = Instantiate(prefab);

            if (instance == null)
            {
                Debug.LogError("Instantiate GroupActivityIcon prefab failed!");
                return null;
            }

            instance.transform.SetParent(parent, false);

            GroupActivityIcon groupActivityIcon = null;
            groupActivityIcon = instance.GetComponent<GroupActivityIcon>();

            if (groupActivityIcon == null)
            {
                Debug.LogError("GroupActivityIcon prefab is corrupted");
                return null;
            }

            return groupActivityIcon;
        }

        private void LoadActivityIcon(string url)
        {
            string[] icons = new string[1] { url.Replace(@"\/", System.IO.Path.AltDirectorySeparatorChar.ToString()) };
            m_iconManager.LoadIcons(icons, OnIconLoaded);
        }

        private void PrepareStars()
        {
            // A play count of 3 loads "Star_3"; a missing prefab is logged and no star is added.
            Object prefab = Resources.Load(STAR_PREFAB_NAME + m_plays.ToString());
            if (prefab == null)
            {
                Debug.LogError("Star prefab loading error!");
                return;
            }

            GameObject instance = Instantiate(prefab) as GameObject;
            instance.name = STAR_PREFAB_NAME + m_plays.ToString();
            instance.transform.SetParent(transform, false);
            instance.transform.localPosition = STAR_POS;
        }

        private void PrepareTextLabel()
        {
            // The greedy pattern removes everything from the first '{' to the last '}', so "Add
            // {a} and {b} now" becomes "Add  now".
            string pattern = @"(\{.*\})";
            string cleanText = m_iconText;
            cleanText = System.Text.RegularExpressions.Regex.Replace(cleanText, pattern, string.Empty);

            cleanText = cleanText.Replace(@"\\\", "\n");

            m_bottomLabelText.text = cleanText;
        }

        /// <summary>
        /// Builds a sprite over the whole texture with a centred pivot, then marks the icon loaded
        /// so Update stops requesting it.
        /// </summary>
        public void OnIconLoaded(Texture2D icon)
        {
            m_isLoading = false;
            m_iconImage.sprite = Sprite.Create(icon, new Rect(0.0f, 0.0f, icon.width, icon.height), new Vector2(0.5f, 0.5f));
            m_isLoaded = true;
        }

        /// <summary>
        /// Destroys the parent object, which removes the whole container together with its sibling
        /// icons.
        /// </summary>
        public void OnGroupActivityIconClick()
        {
            Destroy(transform.parent.gameObject);
        }


        void Update()
        {
            if (CheckVisibility() && m_isLoaded == false && m_isLoading == false)
            {
                string[] icons = new string[1] { m_iconTextureUrl.Replace(@"\/", System.IO.Path.AltDirectorySeparatorChar.ToString()) };
                m_isLoading = true;
                m_iconManager.LoadIcons(icons, OnIconLoaded);
            }
        }

        /// <summary>
        /// Builds the axis-aligned bounds of the grandparent's world corners, widens them by half
        /// the icon's rect on each side, and tests the icon's pivot position. For example, a parent
        /// spanning x 0 to 800 with a 100-wide icon accepts x from -50 to 850.
        /// </summary>
        private bool CheckVisibility()
        {
            RectTransform parentRect = transform.parent.parent.gameObject.GetComponent<RectTransform>();
            Vector3[] v = new Vector3[4];
            parentRect.GetWorldCorners(v);

            Rect rect = new Rect();
            rect.x = Mathf.Min(v[0].x, v[1].x, v[2].x, v[3].x);
            rect.y = Mathf.Min(v[0].y, v[1].y, v[2].y, v[3].y);
            rect.width = Mathf.Max(v[0].x, v[1].x, v[2].x, v[3].x) - Mathf.Min(v[0].x, v[1].x, v[2].x, v[3].x);
            rect.height = Mathf.Max(v[0].y, v[1].y, v[2].y, v[3].y) - Mathf.Min(v[0].y, v[1].y, v[2].y, v[3].y);

            RectTransform icon = gameObject.GetComponent<RectTransform>();

            rect.height += icon.rect.height;
            rect.width += icon.rect.width;
            rect.x -= icon.rect.width / 2f;
            rect.y -= icon.rect.height / 2f;

            Vector3 point = transform.position;

            if (rect.Contains(point))
            {
                return true;
            }

            return false;
        }
    }
}
