/*
 * Deserialized from a path-building JSON response and then wired into an object graph. Json.NET
 * fills the protected fields from their keys, most of them dictionaries keyed by id. It then calls
 * OnDeserializedMethod, which runs seven link steps that set cross-references. Points get their
 * blocks, play counts and lessons. Blocks get activities, lessons and printable flags. Lessons get
 * blocks, printable blocks and prizes, and subjects and facts point at each other. The public
 * members then answer lookups over that graph by id, by name or by the user's current point index.
 */
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;
using  System;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class LearningPathBuildPathPayload : CYDAVIK.WebServices.V1.Payload, ILearningPathEnvironment
    {
        /// <summary>
        /// Path metadata, surfaced through PathName, PathLevel and IsGraduationDisabled. Each of
        /// those throws NullReferenceException if the path_info section was missing.
        /// </summary>
        [JsonProperty( "path_info" )] protected LearningPathPathInfoPayload m_pathInfo;

        [JsonProperty( "biome_allow_previous" )]
        protected bool m_allowPrevious;

        [JsonProperty( "is_last_biome" )]
        protected bool m_isLastBiome;

        [JsonProperty( "biome_info" )]
        protected LearningPathBiomeInfoPayload m_environmentData;

        /// <summary>
        /// User state read by CurrentPoint. The link steps also read it, without a null check, for
        /// block plays, fact plays, claimed prizes, and the path and lesson ids stamped on
        /// activities.
        /// </summary>
        [JsonProperty( "user_info" )]
        protected LearningPathUserInfoPayload m_userData;

        /// <summary>
        /// Activities by id. LinkActivitiesToBlocks looks up the ids listed in
        /// m_block_to_activities here, and TryGetActivityByCid reads it too.
        /// </summary>
        [JsonProperty( "activity_info" )]
        [JsonConverter( typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<int, LearningPathActivityPayload>>) )]
        protected Dictionary<int, LearningPathActivityPayload> m_activityData;

        /// <summary>
        /// Blocks by id; the target of the point, activity, lesson and printable links.
        /// </summary>
        [JsonProperty( "block_info" )]
        [JsonConverter( typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<int, LearningPathBlockPayload>>) )]
        protected Dictionary<int, LearningPathBlockPayload> m_blockData;

        /// <summary>
        /// Maps a lesson id to the ids of its printable blocks. LinkBlocksToLessons reads it to set
        /// each block's IsPrintable, and LinkPrintablesToLessons reads it to fill each lesson's
        /// printable list. Both steps tolerate it being null.
        /// </summary>
        [JsonProperty( "printable_lesson_blocks" )]
        [JsonConverter( typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<int, int[]>>) )]
        protected Dictionary<int, int[]> m_printableLessonBlocks;

        /// <summary>
        /// Maps a lesson id to its prizes. Each key must also exist in m_lessonData, because
        /// LinkPrizesToLessons looks it up with the indexer.
        /// </summary>
        [JsonProperty( "lesson_prizes" )]
        [JsonConverter( typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<int, LessonPrizePayload[]>>) )]
        protected Dictionary<int, LessonPrizePayload[]> m_lessonPrizes;

        [JsonProperty( "lesson_info" )]
        [JsonConverter( typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<int, LearningPathLessonPayload>>) )]
        protected Dictionary<int, LearningPathLessonPayload> m_lessonData;

        /// <summary>
        /// The ordered path points; UserInfo.PointIndex is a position in this array.
        /// </summary>
        [JsonProperty( "biome_points" )]
        protected LearningPathBiomePointPayload[] m_learningPathPointsData;

        [JsonProperty( "subject_info" )]
        [JsonConverter( typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<int, SubjectPayload>>) )]
        protected Dictionary<int, SubjectPayload> m_subjectInfoPayload;

        [JsonProperty( "fact_info" )]
        [JsonConverter( typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<int, LearningPathFactInfoPayload>>) )]
        protected Dictionary<int, LearningPathFactInfoPayload> m_factInfoPayload;

        [JsonProperty( "unity_biome_bundle_info" )]
        protected LearningPathUnityBiomeBundleInfoPayload m_unityBiomeBundleInfo;

        /// <summary>
        /// Maps a block id to its activity ids, in the order the activities are added to the block.
        /// </summary>
        [JsonProperty( "block_activities" )]
        [JsonConverter( typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<int, int[]>>) )]
        protected Dictionary<int, int[]> m_block_to_activities;

        /// <summary>
        /// Maps a subject id to its fact ids; used by LinkSubjectToFacts.
        /// </summary>
        [JsonProperty( "subject_facts" )]
        [JsonConverter( typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<int, int[]>>) )]
        protected Dictionary<int, int[]> m_subject_to_facts;

        public bool AllowMoveBack
        {
            get
            {
                return m_allowPrevious;
            }
        }

        public bool IsLastBiome
        {
            get
            {
                return m_isLastBiome;
            }
        }

        /// <summary>
        /// Builds the whole point array and indexes it. With 5 points and PointIndex 2 it returns
        /// the third point. An index outside 0 to 4 throws IndexOutOfRangeException.
        /// </summary>
        public ILearningPathPointInfo CurrentPoint
        {
            get { return LearningPathPoints[UserInfo.PointIndex]; }
        }

        public string PathName
        {
            get { return m_pathInfo.Name; }
        }

        public int PathLevel
        {
            get { return m_pathInfo.Level; }
        }

        public bool IsGraduationDisabled
        {
            get { return m_pathInfo.DisableGraduation; }
        }

        public IUserInfo UserInfo
        {
            get { return m_userData; }
        }

        public ILearningPathEnvironmentInfo EnvironmentInfo
        {
            get { return m_environmentData; }
        }

        /// <summary>
        /// Returns a new array on each access, so callers cannot reorder the stored points. If
        /// biome_points was absent, Select throws ArgumentNullException.
        /// </summary>
        public ILearningPathPointInfo[] LearningPathPoints
        {
            get { return m_learningPathPointsData.Select( o => (ILearningPathPointInfo) o ).ToArray(); }
        }

        public LearningPathUnityBiomeBundleInfoPayload UnityBiomeBundleInfo
        {
            get { return m_unityBiomeBundleInfo; }
        }

        /// <summary>
        /// On a miss, the out value is null and the result is false.
        /// </summary>
        public bool TryGetLessonById( int lessonId, out ILessonInfo lesson )
        {
            lesson = null;

            if( !m_lessonData.TryGetValue( lessonId, out var data ) ) return false;

            lesson = data;
            return true;
        }

        /// <summary>
        /// Same pattern as TryGetLessonById, keyed by activity id.
        /// </summary>
        public bool TryGetActivityByCid( int activityCid, out IActivityInfo activity )
        {
            activity = null;

            if( !m_activityData.TryGetValue( activityCid, out var data ) ) return false;

            activity = data;
            return true;
        }

        /// <summary>
        /// Matches names with ordinal, case-sensitive ==. If several subjects share a name,
        /// whichever the dictionary enumerates first wins. A null result means no match.
        /// </summary>
        public bool TryGetSubjectByName( string name, out ISubjectInfo subject )
        {
            subject = m_subjectInfoPayload.Values.FirstOrDefault( o => o.Name == name );
            return subject != null;
        }

        /// <summary>
        /// Json.NET calls this after every member is populated, so the link steps see all sections.
        /// Each step only sets references between objects that are already deserialized, and none
        /// adds entries to the dictionaries.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserializedMethod( System.Runtime.Serialization.StreamingContext context )
        {
            Debug.Log( "BuildPathPayloadJson.OnDeserializedMethod()" );

            LinkBlocksToPoints();
            LinkActivitiesToBlocks();
            LinkBlocksToLessons();
            LinkSubjectToFacts();
            LinkPrintablesToLessons();
            LinkPrizesToLessons();
            LinkBiomePointsToLessons();
        }

        /// <summary>
        /// Gives each point its block. When the user's BlockPlays contains the block id, the point
        /// also gets that play count; otherwise PlayCount stays 0.
        /// </summary>
        void LinkBlocksToPoints()
        {
            Debug.Log( "LearningPathData.AssociateBiomePointData" );

            if( m_learningPathPointsData == null )
            {
                Debug.LogWarning( "biom_points json section not found" );
                return;
            }

            for( int i = 0; i < m_learningPathPointsData.Length; i++ )
            {
                LearningPathBiomePointPayload point = m_learningPathPointsData[i];

                // A block id of zero marks a point with no block; such a point keeps Block null.
                if( point.BlockID == 0 )
                {
                    Debug.Log( "LearningPathData.AssociateBiomePointData - BlockID is 0" );
                    continue;
                }

                // This is an indexer lookup, so a nonzero block id missing from block_info throws
                // KeyNotFoundException.
                point.Block = m_blockData[point.BlockID];

                if( null != m_userData.BlockPlays && m_userData.BlockPlays.TryGetValue( point.BlockID, out int block_play_count ) )
                {
                    point.PlayCount = block_play_count;
                }
            }
        }

        /// <summary>
        /// Adds each listed activity to its block and stamps it with the user's PathId and
        /// LessonID, not the block's own LessonId. A block or activity id missing from its
        /// dictionary throws KeyNotFoundException. m_block_to_activities must be non-null.
        /// </summary>
        void LinkActivitiesToBlocks()
        {
            Debug.Log( "LearningPathData.LinkActivitiesToBlocks" );

            int[] keys = m_block_to_activities.Keys.ToArray();

            foreach( int block_key in keys )
            {
                LearningPathBlockPayload block = m_blockData[block_key];

                foreach( int activity_key in m_block_to_activities[block_key] )
                {
                    LearningPathActivityPayload activity = m_activityData[activity_key];

                    activity.PathId = m_userData.PathId;
                    activity.LessonId = m_userData.LessonID;

                    block.AddActivityData( activity );
                }
            }
        }

        /// <summary>
        /// Sets each block's Lesson and printable flag and registers the block with its lesson, in
        /// the order the block dictionary enumerates.
        /// </summary>
        void LinkBlocksToLessons()
        {
            if( m_blockData == null )
            {
                Debug.Log( "BuildPathPayload.LinkBlocksToLessons - m_blockData is null" );
                return;
            }

            if( m_lessonData == null )
            {
                Debug.Log( "BuildPathPayload.LinkBlocksToLessons - m_lessonData is null" );
                return;
            }

            var block_ids = m_blockData.Keys.ToArray();

            for( int i = 0; i < block_ids.Length; i++ )
            {
                var block = m_blockData[block_ids[i]];
                var lesson_id = block.LessonId;

                // A block whose lesson id is absent gets Lesson null and is not added to any
                // lesson. Its IsPrintable is also left unchanged.
                if( !m_lessonData.TryGetValue( lesson_id, out var lesson ) )
                {
                    block.Lesson = null;
                    continue;
                }

                // IsPrintable is true only when the block's id is in its own lesson's printable
                // list. For example, with {5: [12, 14]}, block 12 of lesson 5 is printable and
                // block 13 of lesson 5 is not. A block whose lesson is absent from the map keeps
                // its default.
                if( null != m_printableLessonBlocks )
                    if( m_printableLessonBlocks.TryGetValue( lesson_id, out var printableLessonBlocks ) )
                        block.IsPrintable = m_printableLessonBlocks[lesson_id].Any( k => k == block.Id );

                block.Lesson = lesson;
                lesson.AddBlockData( block );
            }
        }

        /// <summary>
        /// Links subjects and facts in both directions and marks the facts the user has played.
        /// m_subject_to_facts, m_subjectInfoPayload, m_factInfoPayload and the user's FactPlays
        /// must all be non-null.
        /// </summary>
        void LinkSubjectToFacts()
        {
            int[] keys = m_subject_to_facts.Keys.ToArray();

            for( int i = 0; i < keys.Length; i++ )
            {
                SubjectPayload subject;

                // A missing subject logs an error and returns, so subjects after it in key order
                // are not linked at all.
                if( !m_subjectInfoPayload.TryGetValue( keys[i], out subject ) )
                {
                    Debug.LogError( $"Error finding subject with ID: {keys[i]}" );
                    return;
                }

                int[] factIdArray;

                // The key came from this same dictionary, so this lookup finds it.
                if( !m_subject_to_facts.TryGetValue( keys[i], out factIdArray ) )
                {
                    Debug.LogError( $"Error finding subject_facts with key: {keys[i]}" );
                    return;
                }

                for( int j = 0; j < factIdArray.Length; j++ )
                {
                    LearningPathFactInfoPayload fact;

                    // A missing fact is logged and skipped; the subject's remaining facts still
                    // link.
                    if( !m_factInfoPayload.TryGetValue( factIdArray[j], out fact ) )
                    {
                        Debug.LogError( $"Unable to find fact with id: {factIdArray[j]}" );
                        continue;
                    }

                    subject.AddFact( fact );
                    fact.SetSubject( subject );
                    // HasPlayed is true when the fact id is in the user's FactPlays.
                    fact.HasPlayed = m_userData.FactPlays.Contains( fact.Id );
                }
            }
        }

        /// <summary>
        /// Fills each lesson's printable block list from m_printableLessonBlocks. It skips lessons
        /// not in lesson_info, null id arrays and unknown block ids. A block is added whatever its
        /// own LessonId, unlike LinkBlocksToLessons, which matches on it.
        /// </summary>
        void LinkPrintablesToLessons()
        {
            if( m_printableLessonBlocks == null ) return;

            var ids = m_printableLessonBlocks.Keys.ToArray();

            for( int i = 0; i < ids.Length; i++ )
            {
                LearningPathLessonPayload lesson;

                if( !m_lessonData.TryGetValue( ids[i], out lesson ) ) continue;

                if( m_printableLessonBlocks[ids[i]] == null ) continue;

                int[] printableLessons = m_printableLessonBlocks[ids[i]];

                for( int j = 0; j < printableLessons.Length; j++ )
                {
                    LearningPathBlockPayload block;

                    if( m_blockData.TryGetValue( printableLessons[j], out block ) )
                        lesson.AddLessonPrintableBlockData( block );
                }
            }
        }

        /// <summary>
        /// Attaches each lesson's prizes in array order. It marks the lesson claimed when the
        /// user's LessonPrizes contains its id, and this step only ever sets that flag to true.
        /// </summary>
        void LinkPrizesToLessons()
        {
            if( m_lessonPrizes == null ) return;

            int[] keys = m_lessonPrizes.Keys.ToArray();

            for( int i = 0; i < keys.Length; i++ )
            {
                // A prize key with no entry in lesson_info throws KeyNotFoundException.
                LearningPathLessonPayload lesson = m_lessonData[keys[i]];

                if( null != m_userData.LessonPrizes )
                    if( m_userData.LessonPrizes.ContainsKey( lesson.Id ) )
                        lesson.HasPrizeBeenClaimed = true;

                for( int j = 0; j < m_lessonPrizes[keys[i]].Length; j++ )
                {
                    LessonPrizePayload prize = m_lessonPrizes[keys[i]][j];
                    lesson.LinkLessonPrize( prize );
                }
            }
        }

        /// <summary>
        /// Points whose lesson id is not in lesson_info keep Lesson unset.
        /// </summary>
        void LinkBiomePointsToLessons()
        {
            if( m_learningPathPointsData == null ) return;

            for( int i = 0; i < m_learningPathPointsData.Length; i++ )
            {
                int lessonId = m_learningPathPointsData[i].LessonID;
                LearningPathLessonPayload lesson;

                if( m_lessonData.TryGetValue( lessonId, out lesson ) )
                {
                    m_learningPathPointsData[i].Lesson = lesson;
                }
            }
        }
    }
}
