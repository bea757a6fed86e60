/*
 * Holds a button's fade duration, color multiplier and four state colors as DDPSColor assets. It
 * converts implicitly to Unity's ColorBlock so it can be assigned directly to Button.colors.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSColorBlock : ScriptableObject
    {
        public float m_fadeDuration;
        public float m_colorMultiplier;

        public DDPSColor m_disabledColor;
        public DDPSColor m_highlightedColor;
        public DDPSColor m_normalColor;
        public DDPSColor m_pressedColor;

        //DDPS Colorblock to Unity ColorBlock Convert
        public static implicit operator UnityEngine.UI.ColorBlock(DDPSColorBlock p_ddpsCB)
        {
            // Each DDPSColor's value is read here, so all four color references must be assigned
            // before conversion.
            UnityEngine.UI.ColorBlock cb = new UnityEngine.UI.ColorBlock()
            {
                fadeDuration = p_ddpsCB.m_fadeDuration,
                colorMultiplier = p_ddpsCB.m_colorMultiplier,
                disabledColor = p_ddpsCB.m_disabledColor.value,
                highlightedColor = p_ddpsCB.m_highlightedColor.value,
                normalColor = p_ddpsCB.m_normalColor.value,
                pressedColor = p_ddpsCB.m_pressedColor.value
            };
            return cb;
        }
    }
}
