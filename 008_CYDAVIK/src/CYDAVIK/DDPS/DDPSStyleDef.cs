/*
 * Shared style asset with the back-button and default button color blocks, the icon tint and a
 * background Image reference, read by DDPS elements.
 */
using UnityEngine;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSStyleDef : ScriptableObject
    {
        public DDPSColorBlock m_backBtnColorBlock;
        public DDPSColorBlock m_globalButtonColorBlock;
        public DDPSColor m_iconColor;
        public UnityEngine.UI.Image m_backgroundImage;
    }
}
