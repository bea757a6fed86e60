/*
 * MonoBehaviour that only holds a Content transform reference set in the Inspector.
 */
using System;
using UnityEngine;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSContentHelper : MonoBehaviour
    {
        public Transform Content;
    }
}
