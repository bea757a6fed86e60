/*
 * Serializable data holder pairing a name with an isWebview flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Scaffolding
{
    [Serializable]
    public class Link
    {
        public string name = string.Empty;
        public bool isWebview;
    }
}
