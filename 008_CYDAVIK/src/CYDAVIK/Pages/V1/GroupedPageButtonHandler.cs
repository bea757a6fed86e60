/*
 * Json.NET data classes that map the snake_case keys of the additional content JSON onto fields
 * the page loader reads. Each AdditionalContent entry names a prefab to instantiate, or the page
 * root when hierarchy_path is "self". It also gives the parent path, the components to add and the
 * parameters to hand to its handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.DalneTia.AssetLoader;
using CYDAVIK.UnityAudio.V1;
using Newtonsoft.Json;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1.Frameworks.Serialization;

namespace CYDAVIK.Pages.V1
{
    public class ComponentRequest
    {
        /// <summary>
        /// Type name that is resolved with Type.GetType and added as a component.
        /// </summary>
        [JsonProperty("component_handler")]
        public string m_componentHandler;
    }


    public class AdditionalContent
    {

        [JsonProperty("prefab_name")]
        public string m_prefabName;
        /// <summary>
        /// Name of an AssetSourceType value, matched ignoring case.
        /// </summary>
        [JsonProperty("asset_source")]
        public string m_assetSource;
        [JsonProperty("instance_name")]
        public string m_instanceName;
        [JsonProperty("bundle_key")]
        public string m_bundleKey;
        [JsonProperty("bundle_variant")]
        public string m_bundleVariant;
        [JsonProperty("bundle_package")]
        public string m_bundlePackage;
        [JsonProperty("hierarchy_path")]
        public string m_hierarchyPath;
        /// <summary>
        /// Path relative to the page root, passed to Transform.Find.
        /// </summary>
        [JsonProperty("parent_hierarchy_path")]
        public string m_parentHierarchyPath;
        [JsonProperty("components")]
        public IList<ComponentRequest> m_components;
        [JsonProperty("dynamic_parameters")]
        public Dictionary<string, string> m_dynamicParameters;
    }
}
