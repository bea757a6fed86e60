/*
 * Jigsaw level settings that extend Level. Newtonsoft.Json fills each field from the snake_case
 * key named in its attribute.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using Newtonsoft.Json;

    public class JigsawLevel : Level
    {
        [JsonProperty("rows")] public int m_rows;
        [JsonProperty("columns")] public int m_columns;
        [JsonProperty("click_to_snap")] public bool m_clickToSnap = false;
        [JsonProperty("background_image")] public bool m_hasBackgroundImage = false;
        [JsonProperty("background_opacity")] public float m_backgroundOpacity = 0;
        [JsonProperty("shape_overlay")] public bool m_hasShapeOverlay = false;
        [JsonProperty("rotation")] public bool m_rotation = false;
        [JsonProperty("rotation_angle")] public float m_rotationAngle = 0;
        /// <summary>
        /// The JSON keys differ from the field names here: completion_thumbnail fills
        /// m_hasHintButton and preview_duration fills m_hintDuration.
        /// </summary>
        [JsonProperty("completion_thumbnail")] public bool m_hasHintButton = false;
        [JsonProperty("preview_duration")] public float m_hintDuration = 0;
        [JsonProperty("amount_to_snap")] public float m_amountToSnap;
    }
}
