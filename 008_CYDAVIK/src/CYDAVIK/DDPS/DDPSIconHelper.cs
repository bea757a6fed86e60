/*
 * Holds an Inspector reference to a single icon Graphic.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSIconHelper : MonoBehaviour
    {
        public Graphic Icon;
    }
}
