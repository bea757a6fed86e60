/*
 * MonoBehaviour holding Inspector references to a header's title text, background, back button and
 * icon, and language toggle button and icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSHeaderHelper : MonoBehaviour
    {
        public TextMeshProUGUI Title;
        public Graphic Background;

        public Button BackButton;
        public Graphic BackIcon;

        public Button LanguageToggleButton;
        public Graphic LanguageToggleIcon;
    }
}
