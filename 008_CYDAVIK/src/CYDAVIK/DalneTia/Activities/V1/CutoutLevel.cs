namespace CYDAVIK.DalneTia.Activities.V1
{
    public class CutoutLevel : Level
    {
        //Bool of whether or not to snap the puzzle into place when piece gets close enough, or instead to snap it when clicked
        [Newtonsoft.Json.JsonProperty("click_to_snap")]
        public bool m_clickToSnap = false;

        /// <summary>
        /// Snap distance when click_to_snap is false; 0 when absent.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("amount_to_snap")]
        public float m_amountToSnap = 0;

        [Newtonsoft.Json.JsonProperty("sequential")]
        public bool m_sequential = false;

        /// <summary>
        /// JSON key "rotation"; enables rotation using rotation_angle.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("rotation")]
        public bool m_applyRotation = false;
        
        [Newtonsoft.Json.JsonProperty("radius")]
        public float m_radius = 0;
        
        [Newtonsoft.Json.JsonProperty("rotation_angle")]
        public float m_rotationAngle = 0;
    }
}
