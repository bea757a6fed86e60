/*
 * Reply data for an activity group: an ordered list of ids plus a dictionary of activities by id,
 * from which ActivityInfos builds the activities in id order.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class GetActivityGroupPayload : CYDAVIK.WebServices.V1.Payload, IGetActivityGroupInfo
    {
        [JsonProperty( "activity_ids" )] public int[] ActivityIds { get; protected set; }

        [JsonProperty( "activity_info" )]
        [JsonConverter( typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<int, LearningPathActivityPayload>>) )]
        public Dictionary<int, LearningPathActivityPayload> ActivityData { get; protected set; }

        public IActivityInfo[] ActivityInfos
        {
            get
            {
                // Builds a new array on each call, one slot per id, looked up in ActivityData. For
                // example, ids [7, 3] give [ActivityData[7], ActivityData[3]]. An id missing from
                // the dictionary throws KeyNotFoundException.
                IActivityInfo[] returnValue = new IActivityInfo[ActivityIds.Length];

                for( int i = 0; i < ActivityIds.Length; i++ )
                {
                    returnValue[i] = ActivityData[ActivityIds[i]];
                }

                return returnValue;
            }
        }
    }
}
