/*
 * Response to a finished interaction: the constructor stores the active pet, the accessors read
 * mood, expression and badge straight from that pet, and next_activity_info is mapped onto a
 * public field.
 */
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace CYDAVIK.PetPark.V1.Payloads
{
    [Serializable]
    public class PetParkInteractionCompletePayload : Payload, IPetParkInteractionCompletePayload
    {
        [JsonConstructor]
        public PetParkInteractionCompletePayload([JsonProperty("active_pet")] PetInfoPayload petInfo) : base()
        {
            PetInfo = petInfo;
        }

        public PetInfoPayload PetInfo { get; private set; }
        
        /// <summary>
        /// Walks PetInfo.MoodInfo, so a response without active_pet or mood_info makes these
        /// accessors throw NullReferenceException.
        /// </summary>
        public int MoodMeterValue()
        {
            return PetInfo.MoodInfo.HearMeterValue;
        }

        public Dictionary<string,string> MoodInfo()
        {
            return PetInfo.MoodInfo.InteractionMoods;
        }

        public string PetExpression()
        {
            return PetInfo.MoodInfo.Expression;
        }

        public IPetBadgeInfo BadgeInfo()
        {
            return PetInfo.BadgeInfo;
        }

        public INextActivityInfo NextActivityInfo()
        {
            return m_nextActivityInfo;
        }

        /// <summary>
        /// Returned by NextActivityInfo() and read through ObjectOrEmptyArrayConverter.
        /// </summary>
        [JsonProperty("next_activity_info"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<NextActivityInfo>))]
        public NextActivityInfo m_nextActivityInfo;
    }
}
