/*
 * JSON model for one painting piece: a colour key, an offset and size, and an image path,
 * defaulting to zero or empty.
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class PaintingPiece
    {
        [JsonProperty("color_key")] public int m_colorKey = 0;
        [JsonProperty("offsetX")] public float m_offsetX = 0.0f;
        [JsonProperty("offsetY")] public float m_offsetY = 0.0f;
        [JsonProperty("width")] public float m_width = 0.0f;
        [JsonProperty("height")] public float m_height = 0.0f;
        [JsonProperty("image_path")] public string m_imagePath = string.Empty;
    }
}
