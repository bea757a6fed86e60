/*
 * On a portrait screen, where width is less than height, moves this object's anchored position to
 * (0, 300) on Awake; landscape and square screens keep the layout's position.
 */
using UnityEngine;

namespace CYDAVIK.DalneTia.AppInit
{
    public class LogoPositionController : MonoBehaviour
    {
        // Use this for initialization
        private void Awake()
        {
            RectTransform rect = this.gameObject.transform as RectTransform;
            
            if (Screen.width < Screen.height)
            {
                rect.anchoredPosition = new Vector2(0f, 300f);
            }
        }
    }
}
