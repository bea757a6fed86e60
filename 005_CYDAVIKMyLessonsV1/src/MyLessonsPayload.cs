/*
 * Plain implementation of IMyLessonsPayload. MyLessonsModel looks up each id from MemberLessonIds
 * in all three dictionaries, and SortLessons replaces MemberLessonIds with a list rebuilt from
 * MemberLessonInfo.
 */
using System.Collections.Generic;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    public class MyLessonsPayload : IMyLessonsPayload
    {
        public List<string> MemberLessonIds 
		{ 
			get;set;
		}
		public Dictionary<string, ILessonInfo> MemberLessonInfo
		{
			get;set;
		}
		public Dictionary<string, List<string>> MemberActivityIds
		{
			get;set;	
		}
		public Dictionary<string, Dictionary<string, IActivityInfo>> ActivityInfo
		{
			get;set;
		}
    }
}
