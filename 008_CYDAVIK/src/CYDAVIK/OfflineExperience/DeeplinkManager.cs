/*
 * Fills a container with one DeeplinkButton per app in the app list parsed by
 * OfflineContentManager. Each button is named after the app label and given that app's deep link
 * and icon.
 */
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.OfflineExperience
{
    public class DeeplinkManager : MonoBehaviour
    {
        [SerializeField] private Transform m_container;
        [SerializeField] private GameObject m_ButtonPrefab;

        void Start()
        {
            // This depends on OfflineContentManager having parsed the app list in its Awake, which
            // Unity runs before this Start for objects present at scene load.
            var constellationAppInfo = FindObjectOfType<OfflineContentManager>().GetConstelationApps();

            foreach (var app in constellationAppInfo.m_apps)
            {
                var item = Instantiate(m_ButtonPrefab);
                item.transform.SetParent(m_container, false);
                item.name = app.m_app_label;
                item.GetComponent<DeeplinkButton>().Init(app.m_deep_link, app.m_icon_path, app.m_app_label);
            }
        }
    }
}
