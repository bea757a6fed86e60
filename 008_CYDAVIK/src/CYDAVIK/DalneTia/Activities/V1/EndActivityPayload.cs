using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using CYDAVIK.Classroom.V1;

namespace CYDAVIK.DalneTia.Activities.V1
{
	/// <summary>
	/// AKA a ACTIVITY_END payload. This is the payload sent to the web service API when the activity is complete.
	/// </summary>
	public class EndActivityPayload : Payload
    {

		/// <summary>
		/// The meta type of the activity
		/// </summary>
		[JsonProperty("meta_type")]
		public string meta_type;

		/// <summary>
		/// The points awarded for the activity completion
		/// </summary>
		[JsonProperty("points")]
        public int points;

		/// <summary>
		/// The user total points (level total points) after the activity completion
		/// </summary>
		[JsonProperty("total_points")]
		public int total_points;
				
		/// <summary>
		/// This is where an ID can be set for next flash activity in the basics block.
		/// ONLY used for basic block lessons.
		/// </summary>
		[JsonProperty("next_basics_block_activity_id")]
		public int nextCidInBlock;
		
        /// <summary>
        /// Filled when the next activity is a lesson: it then holds the next activity id inside
        /// that lesson.
        /// </summary>
        [JsonProperty("next_member_lesson_activity_id")]
        public int nextMemberLessonActivityId;
		
		/// <summary>
		/// The id of the next Activity. If it is an LMA type then it is the lesson id 
		/// and nextMemberLessonActivityId populated with the next cid in the lesson.
		/// Used to determine what to launch or display next in a clasroom activity 
		/// that takes you from a list of activities to a specific activity or the control panel.
		/// </summary>
		[JsonConverter(converterType: typeof(ObjectOrEmptyArrayConverter<Dictionary<int, ActivityGroupInfo>>))]
		[JsonProperty("activity_info")]
        public Dictionary<int, ActivityGroupInfo> activityInfo;
	}
}
