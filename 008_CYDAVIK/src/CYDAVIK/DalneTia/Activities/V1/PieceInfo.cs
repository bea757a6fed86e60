/*
 * PieceInfo is a Json container for one cutout piece: its id, position, name, and image and audio
 * paths.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    public class PieceInfo
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public int m_pieceId = 0;
        [Newtonsoft.Json.JsonProperty("x")]
        public float m_X = 0f;
        [Newtonsoft.Json.JsonProperty("y")]
        public float m_Y = 0f;
        [Newtonsoft.Json.JsonProperty("name")]
        public string m_name = string.Empty;
        [Newtonsoft.Json.JsonProperty("image_path")]
        public string m_imagePath = string.Empty;
        [Newtonsoft.Json.JsonProperty("audio_path")]
        public string m_audioPath = string.Empty;

        /// <summary>
        /// This function clones all members into a new object to removed any missed reference issues.
        /// </summary>
        /// <returns>The cloned piece</returns>
        public PieceInfo Clone()
        {
            // The fields are only numbers and strings. The copy shares string instances, and
            // strings cannot change, so assigning a field on one object never alters the other.
            var clonedInfo = new PieceInfo
            {
                m_pieceId = this.m_pieceId,
                m_X = this.m_X,
                m_Y = this.m_Y,
                m_name = this.m_name,
                m_imagePath = this.m_imagePath,
                m_audioPath = this.m_audioPath
            };
            return clonedInfo;
        }
    }
}
