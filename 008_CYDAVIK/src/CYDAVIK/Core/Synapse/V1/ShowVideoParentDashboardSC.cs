using Newtonsoft.Json;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The parent dashboard page asks for a video; the JSON of the page's call is read into
    /// m_showVideoActivity.
    /// </summary>
    public class ShowVideoParentDashboardSC : SynapseCommand
    {
        public class ShowVideoActivity
        {
            [JsonProperty("videoPath")]
            public string videoPath;
        }

        public readonly ShowVideoActivity m_showVideoActivity;

        public ShowVideoParentDashboardSC(string messageJSON)
        {
            m_showVideoActivity = JsonConvert.DeserializeObject<ShowVideoActivity>(messageJSON);
        }
    }
}
