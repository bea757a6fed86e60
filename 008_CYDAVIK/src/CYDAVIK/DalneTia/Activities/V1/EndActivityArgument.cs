/*
 * Assembles the end-of-activity argument. The builder takes the game result id plus defaulted
 * score, custom points, group, lesson and timestamp values, and chainable calls add an analytics
 * payload or block and member-lesson ids kept in a dictionary of optional arguments. Build copies
 * the builder's fields into the argument. ToJSONString writes the numbers as strings into fixed
 * slots, then either passes the list to the analytics translator when no payload is set or
 * serializes the array itself.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
namespace CYDAVIK.DalneTia.Activities.V1
{
    public class EndActivityArgument
    {
        public long gameResultId;
        public int score;
        public int customPoints;
        public int groupId;
        public int teacherLessonId;
        public int timestamp;
        public Analytics.V1.BaseEventLogPayload baseEventLogPayload;
        public Dictionary<string,object> optionalArgs;

        public string ToJSONString()
        {
            var args = new object[(int)EndActivityArgumentIndex.TOTALCOUNT];
            args[(int)EndActivityArgumentIndex.GAMERESULTID] = gameResultId.ToString();
            args[(int)EndActivityArgumentIndex.SCORE] = score.ToString();
            args[(int)EndActivityArgumentIndex.CUSTOMPOINTS] = customPoints.ToString();
            args[(int)EndActivityArgumentIndex.GROUPID] = groupId.ToString();
            args[(int)EndActivityArgumentIndex.TEACHERLESSONID] = teacherLessonId.ToString();
            args[(int)EndActivityArgumentIndex.TIMESTAMP] = timestamp.ToString();
            // The optional slot is filled only when the dictionary has entries; otherwise it stays
            // null, so a build with no block or member lesson id yields null at index 7.
            if (optionalArgs != null && optionalArgs.Count > 0) {
                args[(int)EndActivityArgumentIndex.OPTIONAL] = optionalArgs;
            }
            if(baseEventLogPayload == null) {
                return CYDAVIK.Analytics.V1.AnalyticsTranslator.instance.AddActivitiesAnalytics((int)EndActivityArgumentIndex.ANALYTICS,
                    new List<object>(args),
                    playid: gameResultId);
            }
            args[(int)EndActivityArgumentIndex.ANALYTICS] = baseEventLogPayload;
            return JsonConvert.SerializeObject(args);
        }
        /// <summary>
        /// Slot positions for ToJSONString; ANALYTICS sits before OPTIONAL. TOTALCOUNT sizes the
        /// array, so a new slot must go before it, with TOTALCOUNT raised.
        /// </summary>
        public enum EndActivityArgumentIndex
        {
            GAMERESULTID = 0,
            SCORE = 1,
            CUSTOMPOINTS = 2,
            GROUPID = 3,
            TEACHERLESSONID = 4,
            TIMESTAMP = 5,
            ANALYTICS = 6,
            OPTIONAL = 7,
            TOTALCOUNT = 8 //!!! dont move
        }
        private EndActivityArgument(EndActivityArgumentsBuilder builder)
        {
            this.gameResultId = builder.gameResultId;
            this.score = builder.score;
            this.customPoints = builder.customPoints;
            this.groupId = builder.groupId;
            this.teacherLessonId = builder.teacherLessonId;
            this.timestamp = builder.timestamp;
            this.baseEventLogPayload = builder.baseEventLogPayload;
            // The dictionary reference is shared with the builder, so later BlockId or
            // MemberLessonId calls on the same builder also change this argument's optional args.
            this.optionalArgs = builder.optionalArgs;
        }
        public class EndActivityArgumentsBuilder
        {
            /// <summary>
            /// customPoints defaults to -1 while every other number defaults to 0. The optional
            /// dictionary always starts empty, so a freshly built argument has a non-null one.
            /// </summary>
            public EndActivityArgumentsBuilder(long a_gameResultID,
                                                int a_score = 0,
                                                int a_customPoints = -1,
                                                int a_groupId = 0,
                                                int a_teacherLessonId = 0,
                                                int a_timestamp = 0)
            {
                gameResultId = a_gameResultID;
                score = a_score;
                customPoints = a_customPoints;
                groupId = a_groupId;
                teacherLessonId = a_teacherLessonId;
                timestamp = a_timestamp;
                optionalArgs = new Dictionary<string, object>();
            }
            public EndActivityArgumentsBuilder TeacherLessonId(int lessonId)
            {
                teacherLessonId = lessonId;
                return this;
            }

            public EndActivityArgument.EndActivityArgumentsBuilder AnalyticsInfo(Analytics.V1.BaseEventLogPayload baseEventLogPayload)
            {
                this.baseEventLogPayload = baseEventLogPayload;
                return this;
            }

            public EndActivityArgument.EndActivityArgumentsBuilder BlockId(string blockId)
            {
                // Only the exact string "0" is skipped, which leaves the key out. A null blockId
                // throws NullReferenceException from Equals.
                if (!blockId.Equals("0")) {
                    optionalArgs["block_id"] = blockId;
                }
                return this;
            }

            public EndActivityArgument.EndActivityArgumentsBuilder MemberLessonId(string memberLessonId)
            {
                // Same rule as BlockId: "0" leaves member_lesson_id out, and repeated calls
                // overwrite the one key.
                if(!memberLessonId.Equals("0")) {
                    optionalArgs["member_lesson_id"] = memberLessonId;
                }
                return this;
            }

            public EndActivityArgument Build()
            {
                return new EndActivityArgument(this);
            }
            public long gameResultId;
            public int score;
            public int customPoints;
            public int groupId;
            public int teacherLessonId;
            public int timestamp;
            public Analytics.V1.BaseEventLogPayload baseEventLogPayload = null;
            public Dictionary<string, object> optionalArgs;
        }
    }
}
