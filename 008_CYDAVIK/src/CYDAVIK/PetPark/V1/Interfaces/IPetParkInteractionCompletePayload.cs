using System.Collections.Generic;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for the data returned from the server when calling PetParkSkusServerEndpoint.INTERACTION_COMPLETE
    /// </summary>
    public interface IPetParkInteractionCompletePayload
    {
        /// <summary>
        /// The mood meter value and the mood map both describe the result of one interaction.
        /// </summary>
        int MoodMeterValue();
        Dictionary<string, string> MoodInfo();
        string PetExpression();
        /// <summary>
        /// Typed IPetBadgeInfo, unlike the IBadgeInfo used in the info payload.
        /// </summary>
        IPetBadgeInfo BadgeInfo();
        INextActivityInfo NextActivityInfo();
    }
}
