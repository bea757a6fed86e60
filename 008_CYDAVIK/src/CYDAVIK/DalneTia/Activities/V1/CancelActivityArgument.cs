/*
 * Builds the argument string for cancelling an activity. A builder takes the game result id and,
 * optionally, an analytics payload, and Build copies both into the argument. ToJSONString lays
 * them out in a fixed-position array: with no payload the array goes to the analytics translator,
 * and with one it is serialized as JSON directly.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class CancelActivityArgument
    {
        /// <summary>
        /// Each member is a slot position in the array ToJSONString builds, and TOTALCOUNT sizes
        /// that array, so TOTALCOUNT must stay last.
        /// </summary>
        public enum CancelActivityArgumentIndex
        {
            GAMERESULTID,
            ANALYTICS,
            TOTALCOUNT
        };

        public long gameResultId { get; set; }
        public Analytics.V1.BaseEventLogPayload baseEventLogPayload { get; set; }

        public string ToJSONString()
        {
            var args = new object[(int)CancelActivityArgumentIndex.TOTALCOUNT];
            args[(int)CancelActivityArgumentIndex.GAMERESULTID] = gameResultId.ToString();
            if(baseEventLogPayload == null) {
                return CYDAVIK.Analytics.V1.AnalyticsTranslator.instance.AddActivitiesAnalytics((int)CancelActivityArgumentIndex.ANALYTICS,
                    new List<object>(args),
                    playid: gameResultId);
            }
            // The payload fills the slot that stayed null until now, so id 42 with a payload
            // serializes as ["42", {payload}].
            args[(int)CancelActivityArgumentIndex.ANALYTICS] = baseEventLogPayload;
            return JsonConvert.SerializeObject(args);
        }

        private CancelActivityArgument(CancelActivityArgumentsBuilder builder)
        {
            this.gameResultId = builder.gameResultId;
            this.baseEventLogPayload = builder.baseEventLogPayload;
        }

        public class CancelActivityArgumentsBuilder
        {
            public CancelActivityArgumentsBuilder(long gameResultId)
            {
                this.gameResultId = gameResultId;
            }

            public CancelActivityArgument.CancelActivityArgumentsBuilder AnalyticsInfo(Analytics.V1.BaseEventLogPayload baseEventLogPayload)
            {
                this.baseEventLogPayload = baseEventLogPayload;
                return this;
           }

            public CancelActivityArgument Build()
            {
                return new CancelActivityArgument(this);
            }
            public long gameResultId;
            public Analytics.V1.BaseEventLogPayload baseEventLogPayload = null;
        }
    }
}
