using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using CYDAVIK.Assets.V2;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.ConnectivityManager;
#if UNITY_EDITOR
using UnityEditor;
#endif


namespace CYDAVIK.DDPS
{
    [System.Serializable]
    [CreateAssetMenu]
    public class DDPSPageSystemDefinition : ScriptableObject
    {
    }
}
