/*
 * A block of activities from the path response. Id, lesson id, name, type and do count come from
 * JSON. The activities, Lesson and IsPrintable are set while the path payload links its data.
 */
using Newtonsoft.Json;
using CYDAVIK.LearningPath.V2.Data;
using System.Collections.Generic;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class LearningPathBlockPayload : ILearningPathBlockInfo, IKeyedPayloadInfo
    {
        private readonly List<IActivityInfo> _activities = new List<IActivityInfo>( 10 );

        [JsonProperty( "block_id" )] public int Id { get; set; }
        [JsonProperty( "lesson_id" )] public int LessonId { get; set; }
        [JsonProperty( "name" )] public string Name { get; set; }
        [JsonProperty( "type" )] public string Type { get; set; }
        [JsonProperty( "do_count" )] public int DoCount { get; set; }
        /// <summary>
        /// Returns a copy, so callers can only add activities through AddActivityData. The order is
        /// the order of the block's activity id list.
        /// </summary>
        public IActivityInfo[] Activities { get { return _activities.ToArray(); } }

        public ILessonInfo Lesson { get; set; }
        public bool IsPrintable { get; set; }

        public void AddActivityData( IActivityInfo activity )
        {
            _activities.Add( activity );
        }
    }
}
