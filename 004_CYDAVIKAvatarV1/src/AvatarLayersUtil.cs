using System;

namespace CYDAVIK.Avatar.V1 {
    /// <summary>
    /// Utility to map string values to avatar layer enum values 
    /// </summary>
    public class AvatarLayersUtil {

        /// <summary>
        /// Matches the name case-insensitively; an unknown name throws ArgumentException, and null
        /// throws ArgumentNullException.
        /// </summary>
        public static AvatarLayers LayerForType(string itemType) {
            return (AvatarLayers) Enum.Parse(typeof(AvatarLayers), itemType, true);
        }
    }
}
