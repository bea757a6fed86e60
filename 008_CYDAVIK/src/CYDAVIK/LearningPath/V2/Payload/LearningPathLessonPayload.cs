/*
 * A lesson from the path response. Id, sequence, name and type come from JSON. The three lists are
 * filled by the path payload's link steps through the Add and Link methods, and the array
 * properties copy them out on each access.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class LearningPathLessonPayload : ILessonInfo, IKeyedPayloadInfo
    {
        /// <summary>
        /// These initial capacities are only starting sizes; the lists grow past them as needed.
        /// </summary>
        private readonly List<ILearningPathBlockInfo> _lessonBlocks = new List<ILearningPathBlockInfo>( 10 );
        private readonly List<ILearningPathBlockInfo> _lessonPrintables = new List<ILearningPathBlockInfo>( 10 );
        private readonly List<LessonPrizePayload> _lessonPrizes = new List<LessonPrizePayload>( 20 );

        [JsonProperty( "lesson_id" )] public int Id { get; protected set; }
        [JsonProperty( "seq" )] public int Sequence { get; protected set; }
        [JsonProperty( "name" )] public string Name { get; protected set; }
        [JsonProperty( "type" )] public string Type { get; protected set; }

        public bool HasPrizeBeenClaimed { get; set; }

        /// <summary>
        /// Returns a copy, so callers can add blocks only through AddBlockData.
        /// </summary>
        public ILearningPathBlockInfo[] Blocks { get { return _lessonBlocks.ToArray(); } }

        /// <summary>
        /// Copies the prizes into a new interface array, so callers cannot change the stored list.
        /// </summary>
        public ILessonPrizeInfo[] Prizes
        {
            get
            {
                ILessonPrizeInfo[] returnValue = new ILessonPrizeInfo[_lessonPrizes.Count];

                for( int i = 0; i < _lessonPrizes.Count; i++ )
                {
                    returnValue[i] = _lessonPrizes[i];
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Flattens the activities of every printable block in list order. For example, blocks
        /// holding [a1, a2] and [b1] give [a1, a2, b1]. It is computed on each read, so it reflects
        /// activities added to those blocks later.
        /// </summary>
        public IActivityInfo[] Printables
        {
            get
            {
                List<IActivityInfo> returnValue = new List<IActivityInfo>();

                for( int i = 0; i < _lessonPrintables.Count; i++ )
                {
                    returnValue.AddRange( _lessonPrintables[i].Activities );
                }

                return returnValue.ToArray();
            }
        }

        public void AddBlockData( ILearningPathBlockInfo block )
        {
            _lessonBlocks.Add( block );
        }

        public void AddLessonPrintableBlockData( ILearningPathBlockInfo block )
        {
            _lessonPrintables.Add( block );
        }

        /// <summary>
        /// Also sets the prize's Lesson back reference. Linking the same prize twice adds it twice.
        /// </summary>
        public void LinkLessonPrize( LessonPrizePayload prize )
        {
            _lessonPrizes.Add( prize );
            prize.Lesson = this;
        }
    }
}
