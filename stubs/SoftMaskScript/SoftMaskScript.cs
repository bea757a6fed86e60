// Stand-in for the SoftMask UI script (SoftMaskScript): a graphic masked by another image's sprite; it keeps the mask area and texture it was given.
using UnityEngine;
using UnityEngine.UI;

public class SoftMaskScript : MonoBehaviour
{
    public RectTransform MaskArea;
    public Texture AlphaMask;

    /// <summary>Masks this graphic by the image: its rect is the mask area and its sprite's texture the alpha mask.</summary>
    public void SetValues(Image maskImage)
    {
        MaskArea = maskImage.rectTransform;
        AlphaMask = maskImage.sprite != null ? maskImage.sprite.texture : null;
    }
}
