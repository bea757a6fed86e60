/*
 * Controls an overlay Image: it sets the image from a texture or a sprite and shows or hides it by
 * enabling or disabling the Image component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Scenes
{
    public class TransitionScreen : MonoBehaviour
    {
        public Image m_overlayImage;

        public void SetOverlay(Texture2D setToTexture)
        {
            // The sprite covers the whole texture with a centred pivot, and each call creates a
            // new sprite.
            Sprite overlaySprite = Sprite.Create(setToTexture, new Rect(0, 0, setToTexture.width, setToTexture.height), new Vector2(0.5f, 0.5f));
            m_overlayImage.sprite = overlaySprite;
        }
        public void SetOverlay(Sprite setToSprite)
        {
            m_overlayImage.sprite = setToSprite;
        }

        public void Show(bool state)
        {
            m_overlayImage.enabled = state;
        }
    }
}
