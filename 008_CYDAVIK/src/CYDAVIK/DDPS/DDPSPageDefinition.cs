using UnityEngine;
using System;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace CYDAVIK.DDPS
{
    public static class DDPSPageDefinitionExtensions
    {
        public static DDPSPageDefinition ImportCopyTo(this DDPSPageDefinition instance, out DDPSPageDefinition pd)
        {
            pd = DDPSPageDefinition.CreateInstance<DDPSPageDefinition>();
            pd.name = instance.name;
            pd.hideFlags = HideFlags.HideInHierarchy;
            return instance;
        }
    }

    [System.Serializable]
    public class DDPSPageDefinition : ScriptableObject
    {

        public void OnEnable()
        {
            if (name == null)
            {
                name = string.Empty;
            }
            hideFlags = HideFlags.DontUnloadUnusedAsset;
        }
    }
}
