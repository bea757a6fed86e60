/*
 * ScriptableObject wrapping one Color, black by default, so a color can be kept as an asset and
 * referenced by other DDPS types.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSColor : ScriptableObject
    {
#pragma warning disable 0169
        [SerializeField]
        public Color value = Color.black;
#pragma warning restore 0169
    }
}
