/*
 * Holds the lessons payload and exposes it as two scroll providers, split by whether a lesson's
 * CompletedTimestamp is empty. Populate sorts the lesson ids by assigned time, newest first,
 * before storing the payload. Each provider is built on its first read, resolving the provider and
 * one lesson group model per lesson from Container, and is then cached. Container and Payload must
 * therefore be set first, and a later Payload change does not reach a provider that is already
 * built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.MyLessons.V1.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using System.Linq;

namespace CYDAVIK.MyLessons.V1
{
    public class MyLessonsModel : IMyLessonsModel
    {
		public IContainer Container { get; set; }
        public IMyLessonsPayload Payload { get; set; }

		/// <summary>
		/// Cache for MyLessons; null means not built yet. The setter replaces the cache, and
		/// assigning null makes the next read rebuild it.
		/// </summary>
		private ILessonModelProvider<ILessonGroupModel> _lessons = null;
		public ILessonModelProvider<ILessonGroupModel> MyLessons 
		{ 
			set
			{
				_lessons =  value;
			}
			get
			{
				if(_lessons != null)
				{
					return _lessons;
				}
				_lessons = Container.Resolve<ILessonModelProvider<ILessonGroupModel>>();
				for(int i = 0; i < Payload.MemberLessonIds.Count; i++)
				{
					// A lesson counts as current when CompletedTimestamp is null or empty. Ids are
					// visited in the sorted order, so the provider lists the newest lesson first.
					if(string.IsNullOrEmpty(Payload.MemberLessonInfo[Payload.MemberLessonIds[i]].CompletedTimestamp))
					{
						string id = Payload.MemberLessonIds[i];
						var scrollModel = this.Container.Resolve<ILessonGroupModel>();
						// MemberLessonInfo, ActivityInfo and MemberActivityIds must all contain
						// this id; a missing key throws KeyNotFoundException.
						scrollModel.ActivityList = Payload.ActivityInfo[id];
						scrollModel.LessonInfo = Payload.MemberLessonInfo[id];
						scrollModel.ActivityIDs = Payload.MemberActivityIds[id];
						_lessons.Add(scrollModel);
					}
				}

				return _lessons;
			}
			
		}
        
        /// <summary>
        /// Cache for CompletedLessons, with the same lazy-build and setter rules as _lessons.
        /// </summary>
        private ILessonModelProvider<ILessonGroupModel> _completedlessons = null;
		public ILessonModelProvider<ILessonGroupModel> CompletedLessons 
		{ 
			set
			{
				_completedlessons =  value;
			}
			get
			{
				if(_completedlessons != null)
				{
					return _completedlessons;
				}
				_completedlessons = Container.Resolve<ILessonModelProvider<ILessonGroupModel>>();
				for(int i = 0; i < Payload.MemberLessonIds.Count; i++)
				{
					// Exact complement of the MyLessons test, so each id goes into at most one of
					// the two providers.
					if(!string.IsNullOrEmpty(Payload.MemberLessonInfo[Payload.MemberLessonIds[i]].CompletedTimestamp))
					{
						// Completed lessons with no activity entry, or a payload with no
						// ActivityInfo at all, are skipped rather than shown empty.
						// MemberActivityIds must still contain every id that passes this check.
						if(Payload.ActivityInfo == null || !Payload.ActivityInfo.ContainsKey(Payload.MemberLessonIds[i]))
						{
							continue;
						}
						string id = Payload.MemberLessonIds[i];
						var scrollModel = this.Container.Resolve<ILessonGroupModel>();
						scrollModel.ActivityList = Payload.ActivityInfo[id];
						scrollModel.LessonInfo = Payload.MemberLessonInfo[id];
						scrollModel.ActivityIDs = Payload.MemberActivityIds[id];
						_completedlessons.Add(scrollModel);
					}
				}

				return _completedlessons;
			}
			
		}

        //The data from the API is not in the order it should be
        public void Populate(IMyLessonsPayload payload)
		{
            // Replaces the stored payload but not the cached providers, so a provider read before
            // a second Populate keeps the old data.
            this.Payload = SortLessons(payload);
		}

		/// <summary>
		/// Returns the same payload object after mutating it. MemberLessonIds is rebuilt from the
		/// MemberLessonInfo values, so it lists every info entry whether or not its id was in the
		/// old list. Example: assigned times A=100, B=300, C=200 sort to B, C, A. A null or empty
		/// id list is returned untouched, and ties keep no guaranteed order because List.Sort is
		/// unstable.
		/// </summary>
		private IMyLessonsPayload SortLessons(IMyLessonsPayload payload)
		{
			if(payload.MemberLessonIds == null || payload.MemberLessonIds.Count == 0)
				return payload;

			List<ILessonInfo> storeLessonsInfos = payload.MemberLessonInfo.Values.ToList();
			// int.Parse throws on a null, non-numeric or out-of-range timestamp, which aborts
			// Populate.
			storeLessonsInfos.Sort((x, y) => int.Parse(y.AssignedTimestamp).CompareTo(int.Parse(x.AssignedTimestamp)));
			payload.MemberLessonIds = new List<string>();
			for(int i = 0; i < storeLessonsInfos.Count; ++i)
			{
				// Inserting at index i into a list of length i appends, so the ids end up in
				// sorted order.
				payload.MemberLessonIds.Insert(i,storeLessonsInfos[i].MemberLessonId);
			}
			return payload;
		}
	}
}
