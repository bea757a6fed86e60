/*
 * Services wrapper that registers itself as a static instance on Awake and initializes its base
 * with a Resource/Enumerate URI built from AppData.ServerURI. It overrides how enumerate responses
 * are parsed and makes the default-key failure hook do nothing.
 */
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.ResourceEnumerate;
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    public class MarketingServicesWrapper : ServicesWrapperBase
    {
        static MarketingServicesWrapper m_instance;

        public static MarketingServicesWrapper instance
        {
            get
            {
                return m_instance;
            }
        }
        
        public override void Awake()
        {
            base.Awake();

            // Each Awake overwrites the instance, so the last wrapper to wake wins; instance is
            // null until one has woken.
            m_instance = this;
        } // Awake

        public override void Initialize()
        {
            Uri uri = new Uri(AppData.ServerURI + "/ws/msl/0.1/json/Resource/Enumerate/init");
            base.Initialize(uri);
        } // Initialize

        // Override this method as it was decided, by InnovationDev and SeverDev, that the MarketingServicesWrapper should not support
        // default Resource Enumerate calls. 
        protected override void DeserializeResourceEnumerate(string resourceKey, string resourceEnumerate)
        {
            // Outcomes by case: when a payload is present, the response is stored under
            // resourceKey, that key's callbacks run and, for DEFAULT_API_KEY, the success hook
            // runs. When the payload or the whole result is null, the default key goes to the
            // failure hook and other keys are only logged, so their callbacks are not run.
            var responseObjResourceEnumerate = JsonConvert.DeserializeObject<ResourceEnumerateResponse<ResourceEnumerateDataPayload>>(resourceEnumerate);

            if (responseObjResourceEnumerate != null)
            {
                if (responseObjResourceEnumerate.m_payload != null)
                {
                    _resourceEnumerateResponses[resourceKey] = responseObjResourceEnumerate;
                    InvokeResourceEnumerateCallbacks(resourceKey);

                    if (resourceKey == DEFAULT_API_KEY)
                    {
                        OnLoadDefaultResourceEnumerateSuccess(responseObjResourceEnumerate);
                    } // if
                }
                else if (resourceKey == DEFAULT_API_KEY)
                {
                    OnLoadDefaultResourceEnumerateFailed();
                }
                else
                {
                    Debug.Log("MarketingServicesWrapper: Couldn't find resource enumerate payload");
                }
            }
            else
            {
                if (resourceKey == DEFAULT_API_KEY)
                {
                    OnLoadDefaultResourceEnumerateFailed();
                }
                else
                {
                    Debug.LogError("MarketingServicesWrapper: Could not load Resource/Enumerate for key => " + resourceKey);
                } // } else
            } // } else
        } // DeserializeResourceEnumerate

        /// <summary>
        /// Empty, so a failed default enumerate triggers nothing further from this class.
        /// </summary>
        protected override void OnLoadDefaultResourceEnumerateFailed()
        {
        } // OnLoadDefaultResourceEnumerateFailed
    } // MarketingServicesWrapper class
} // namespace CYDAVIK.WebServices.V1
