/*
 * Builds one activity tile for the rearrange view. Create asks the scene's OfflineContentManager
 * whether the activity's type is a video and picks the video or activity prefab to match. Init
 * stores the activity data, shows the loading image, sets the label and starts loading the icon.
 * The icon is looked up first in Resources and then in local storage by activity id. Whichever
 * source finds it passes the sprite to SetIconSprite. GetInfo hands the stored data back to
 * RearrangeView when the order is saved.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using CYDAVIK.OfflineExperience.Data;
using CYDAVIK.OfflineExperience.UnifiedPrefabs;

namespace CYDAVIK.OfflineExperience
{
    public class RearrangeActivityObject : MonoBehaviour
    {
        private static readonly string VIDEO_OBJ_PREFAB_NAME = "Prefabs/MyFavorites/RearrangeVideoItem";
        private static readonly string ACTIVITY_OBJ_PREFAB_NAME = "Prefabs/MyFavorites/RearrangeActivityItem";

        [SerializeField]
        private Image m_iconImage;
        [SerializeField]
        private TextMeshProUGUI m_text;

        [SerializeField]
        protected GameObject m_loadingImage;

        private OfflineActivityData m_info;

        /// <summary>
        /// FindObjectOfType searches the scene, so an OfflineContentManager must be present
        /// whenever a tile is created.
        /// </summary>
        public static RearrangeActivityObject Create(OfflineActivityData p_activity)
        {
            bool isVideo = OfflineContentManager.FindObjectOfType<OfflineContentManager>()
                .IsActivityVideo(p_activity.m_activityInfo.m_type);

            string prefabName = isVideo ? VIDEO_OBJ_PREFAB_NAME : ACTIVITY_OBJ_PREFAB_NAME;
            
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(prefabName, typeof(GameObject))) as GameObject;
            if (obj.GetComponent<RearrangeActivityObject>() == null)
            {
                obj.AddComponent<RearrangeActivityObject>();
            }
            RearrangeActivityObject item = obj.GetComponent<RearrangeActivityObject>();
            item.Init(p_activity);
            return item;
        }

        public void Init(OfflineActivityData p_activity)
        {
            // Must be assigned before LoadIconImage, because the storage fallback and
            // SetIconSprite read the id and type from m_info.
            m_info = p_activity;

            // The loading image stays visible until SetIconSprite runs. If no icon is found
            // anywhere, it stays on screen.
            m_loadingImage.SetActive(true);
            LoadIconImage(p_activity.m_activityInfo.m_iconOriginal);
            m_text.text = p_activity.m_activityInfo.m_iconText;
            
            TextLeftAlignCentered.SetText(m_text);
        }

        public OfflineActivityData GetInfo()
        {
            return m_info;
        }

        /// <summary>
        /// Resources is tried first. The storage lookup uses the activity id, not the icon path,
        /// and its load completes through the SetIconSprite callback. If neither source has the
        /// icon, only a log line is written.
        /// </summary>
        private void LoadIconImage(string p_iconPath)
        {
            Sprite maybe_sprite = Resources.Load<Sprite>(p_iconPath);
            if (maybe_sprite != null)
            {
                SetIconSprite(maybe_sprite);
            }
            else if (OfflineExperienceStorageManager.instance.SpriteExists(m_info.m_activityInfo.m_id.ToString()))
            {
                OfflineExperienceStorageManager.instance.LoadSprite(m_info.m_activityInfo.m_id.ToString(), SetIconSprite);
            }
            else
            {
                Debug.Log("activity icon not found!");
            }
        }

        private void SetIconSprite(Sprite p_sprite)
        {
            m_loadingImage.SetActive(false);
            // The video check is repeated here, so the sprite is routed the same way as the prefab
            // choice made in Create.
            bool isVideo = OfflineContentManager.FindObjectOfType<OfflineContentManager>().IsActivityVideo(m_info.m_activityInfo.m_type);

            if (isVideo)
            {
                m_iconImage.sprite = p_sprite;
            }
            else
            {
                // Non-video prefabs must carry a NonVideoActivityIconLoader, which receives the
                // sprite instead of m_iconImage.
                GetComponent<NonVideoActivityIconLoader>().LoadActivityImage(p_sprite);
            }
            
        }
    }
}
