/*
 * Builds the related-activities header for one main activity from a prefab. Create instantiates it
 * and calls Init, which stores the main activity id, sets the label, starts the icon load and
 * wires the curriculum button. The icon is tried in Resources, then in local storage under the
 * activity id, and finally downloaded. A downloaded texture is saved under that same id and shown.
 * The curriculum button sends a curriculum deep link to the activity's origin app when that app is
 * in the app list, and otherwise to a default app.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Deeplink.V1;
using CYDAVIK.OfflineExperience.Data;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine.Events;

namespace CYDAVIK.OfflineExperience
{
    public class RelatedActivitiesArea : MonoBehaviour
    {
        private static readonly string PREFAB_NAME = "Prefabs/RelatedActivities/RelatedActivitiesArea";

        [SerializeField] private GameObject m_activitiesParent;

        [SerializeField] private Image m_mainActivityIcon;
        [SerializeField] private TextMeshProUGUI m_mainActivityText;
        [SerializeField] private GameObject m_mainActivityLoadingImage;
        /// <summary>
        /// Key for the storage lookup and for saving downloaded textures. Init sets it before the
        /// icon load, which depends on it.
        /// </summary>
        private int m_mainActivityId;

        private readonly int MAX_ITEMS_PER_ROW = 3;
        private readonly int MIN_TOTAL_ITEMS = 6;


        public static RelatedActivitiesArea Create(RelatedAchorActivityJson p_mainActivity, List<OfflineActivityData> p_activitiesList)
        {
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(PREFAB_NAME, typeof(GameObject))) as GameObject;
            if (obj.GetComponent<RelatedActivitiesArea>() == null)
            {
                obj.AddComponent<RelatedActivitiesArea>();
            }
            RelatedActivitiesArea item = obj.GetComponent<RelatedActivitiesArea>();
            item.Init(p_mainActivity, p_activitiesList);
            return item;
        }

        public void Init(RelatedAchorActivityJson p_mainActivity, List<OfflineActivityData> p_activitiesList)
        {
            int rowCount = 0;
            m_mainActivityId = p_mainActivity.m_activityInfo.m_id;
            m_mainActivityText.text = p_mainActivity.m_activityInfo.m_iconText;
            LoadMainActivityIconImage(p_mainActivity.m_activityInfo.m_iconOriginal);

            Buttons.CurriculumButton curriculumButton = GetComponentInChildren<Buttons.CurriculumButton>();
            // Plain assignment replaces any earlier handler. The lambda captures this activity's
            // payload, so each click uses the data passed to Init.
            curriculumButton.m_onClick = () => OnCurriculumButtonClick(p_mainActivity);

            UnifiedPrefabs.TextLeftAlignCentered.SetText(m_mainActivityText);
        }

        /// <summary>
        /// An origin app is used only when it is non-empty and in the app list. Otherwise the
        /// default stays and a warning is logged, so an empty m_originApp always sends to the
        /// default.
        /// </summary>
        private void OnCurriculumButtonClick(RelatedAchorActivityJson payload)
        {
            string origin_app = "cydavik.lala.com";
            if (!string.IsNullOrEmpty(payload.m_activityInfo.m_originApp))
            {
                if (EnumerateAppsUtils.IsStringInAppList(payload.m_activityInfo.m_originApp))
                {
                    origin_app = payload.m_activityInfo.m_originApp;
                }
                else
                {
                    Debug.LogWarning("OfflineContent:  Origin_app " + payload.m_activityInfo.m_originApp + " is not a valid app to link into.");
                }
            }
            else
            {
                Debug.LogWarning("OfflineContent:  Origin_app not on payload for curriculum button, defaulting to Language Arts.");
            }

            // The activity id is passed as a string inside the curriculum message.
            DeepLinkMessenger.SendDeepLinkMessage(origin_app, new LoadCurriculumViewDeeplinkMessage(payload.m_activityInfo.m_id.ToString()));
        }


        /// <summary>
        /// If no storage manager exists, the method returns even when the sprite was found in
        /// Resources, so the loading image stays and no icon is set.
        /// </summary>
        protected void LoadMainActivityIconImage(string p_iconPath)
        {
            Sprite maybe_sprite = Resources.Load<Sprite>(p_iconPath);

            if (OfflineExperienceStorageManager.instance == null)
            {
                return;
            }

            if (maybe_sprite != null)
            {
                SetIconSprite(maybe_sprite);
            }
            else if (OfflineExperienceStorageManager.instance.SpriteExists(m_mainActivityId.ToString()))
            {
                OfflineExperienceStorageManager.instance.LoadSprite(m_mainActivityId.ToString(), SetIconSprite);
            }
            else
            {
                if (p_iconPath.Contains("artwork"))
                {
                    // Replace removes every occurrence of "artwork" in the path, not only the
                    // first, before the path is used as the download URL.
                    string newPath = p_iconPath.Replace("artwork", string.Empty);
                    p_iconPath = newPath;
                }
                WebServicesWrapper.instance.GetAsset(new LoadWebAssetRequest<Texture2DReadable>()
                {
                    m_url = p_iconPath,
                    m_callback = OnImageLoaded
                }
                );
            }
        }

        /// <summary>
        /// On success, the texture is saved under the activity id, so the next load takes the
        /// storage branch. The sprite covers the whole texture and uses the request's pivot. On
        /// failure, only an error is logged and the loading image remains.
        /// </summary>
        private void OnImageLoaded(bool success, Texture2DReadable texture, LoadWebAssetRequest<Texture2DReadable> request)
        {
            if (success == true)
            {
                OfflineExperienceStorageManager.instance.SaveTexture(texture, m_mainActivityId.ToString());
                SetIconSprite(Sprite.Create(
                    texture.texture,
                    new Rect(0.0f, 0.0f, texture.texture.width, texture.texture.height),
                    request.m_pivot));
            }
            else
            {
                Debug.LogError("Activity sprite failed on load from url: " + request.m_url);
            }
        }

        /// <summary>
        /// The icon object is activated here, so the icon shows only once a sprite arrives.
        /// </summary>
        private void SetIconSprite(Sprite p_sprite)
        {
            m_mainActivityIcon.gameObject.SetActive(true);
            m_mainActivityLoadingImage.SetActive(false);
            m_mainActivityIcon.sprite = p_sprite;
        }

    }
}
