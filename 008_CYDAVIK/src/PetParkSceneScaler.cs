/*
 * Scales its UI image uniformly so that the sprite's aspect ratio fits the device's. The scale is
 * computed once on Start, and ScaleToBestFit can be called again later.
 */
using UnityEngine;

public class PetParkSceneScaler : MonoBehaviour
{
    RectTransform _rTrans;

    private void Start()
    {
        _rTrans = GetComponent<RectTransform>();
        ScaleToBestFit();
    }

    public void ScaleToBestFit()
    {
        Sprite sprite = GetComponent<UnityEngine.UI.Image>().sprite;
        float spriteRatio = (float)sprite.rect.width /  (float)sprite.rect.height;
        float deviceRatio = (float)CYDAVIK.Core.V1.Settings.QualityManager.GetAspectRatio();

        float scale;
        // Dividing the larger ratio by the smaller keeps the scale at 1 or above. Example: a
        // sprite ratio of 2.0 and a device ratio of 1.5 give a scale of 1.333.
        if (spriteRatio > deviceRatio)
        {
            scale = GetScale(spriteRatio, deviceRatio);
        }
        else
        {
            scale = GetScale(deviceRatio, spriteRatio);
        }

        _rTrans.localScale = new Vector3(scale, scale, scale);
     }

    float GetScale(float higherRatio, float lowerRatio)
    {
        float scale = higherRatio / lowerRatio;
        return scale;
    }
}
