/*
 * Fetches the current user's lessons in two steps. GetMyLessons asks WebServicesWrapper to
 * enumerate the "sws" resources; once that calls back, MakeLessonsRequest sends the user id to the
 * student_get_lessons endpoint with 3 attempts. The caller's three callbacks are kept in fields,
 * so a second GetMyLessons made before the first answers replaces them, and both results go to the
 * newer callbacks. A successful response is converted from MyLessonsJson into MyLessonsPayload
 * before it is passed on.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.MyLessons.V1.Interfaces;
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia;

namespace CYDAVIK.MyLessons.V1
{
	public class MyLessonsAPIServices : MonoBehaviour, IMyLessonsAPIServices
	{
		string apiEndpoint = "sws";
		string endpointKey = "student_get_lessons";
		Action<IMyLessonsPayload> successCallback;
		Action<string> failCallback;
		Action timeoutCallback;

		public void GetMyLessons( Action<IMyLessonsPayload> successCallback, Action<string> failCallback, System.Action timeoutCallback ){

			this.successCallback = successCallback;
			this.failCallback = failCallback;
			this.timeoutCallback = timeoutCallback;

			WebServicesWrapper.instance.ResourceEnumerate( apiEndpoint, MakeLessonsRequest);
		}

		private void MakeLessonsRequest(){
			// The user is read only when the request is built, after resource enumeration, not
			// when GetMyLessons was called.
			string userID = UserDataManager.instance.GetCurrentUser().m_id;
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				// User id "12" is sent as arguments = ["12"].
				parameters["arguments"] = JsonConvert.SerializeObject( new string[] { userID } );

				
				WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<MyLessonsJson>>(apiEndpoint, endpointKey, parameters, RequestReturn, RequestFail, RequestTimeout, 3);
		}

		private void RequestReturn( CYDAVIKWebServicesResponse<MyLessonsJson> response)
		{
			print( JsonConvert.SerializeObject( response ) );
			IMyLessonsPayload data = ParseJson( response.m_payload );

			// A missing success callback also leads to the failure callback with the deserialize
			// message.
			if( successCallback != null && data != null ) {

				successCallback( data );
			} else {

				failCallback( "Fail to deserialize data" );	
			}


		}
		
		private void RequestFail() {
			
			Debug.LogError("Failing to retrieve lessons data");
			if( failCallback != null ) {
				failCallback( "Failing to retrieve lessons data" );
			}
		}
		private void RequestTimeout() {
			
			Debug.LogError("Failing to retrieve lessons data");
			if( timeoutCallback != null ) {
				timeoutCallback();
			}
		}

		 

		private IMyLessonsPayload ParseJson( MyLessonsJson jsonFromApi){
			 MyLessonsPayload payload = new MyLessonsPayload{
				MemberLessonIds = jsonFromApi.MemberLessonIds,
				MemberActivityIds = jsonFromApi.MemberActivityIds,
				MemberLessonInfo = new Dictionary<string, ILessonInfo>()
			};
			
			// Without lesson ids, the whole response is replaced by empty collections; this
			// fallback leaves MemberLessonInfo unset.
			if( payload.MemberLessonIds == null ) {
				
				return new MyLessonsPayload {
					MemberActivityIds = new Dictionary< string, List<string>>(),
					MemberLessonIds = new List<string>(),
					ActivityInfo = new Dictionary<string, Dictionary<string, IActivityInfo>>()
				};
			}

			foreach( var lessonInfo in jsonFromApi.MemberLessonInfo ) {
				string id = lessonInfo.Key;
				MyLessonsJson.SampleLessonInfo json = lessonInfo.Value;

				LessonInfo info = new LessonInfo{

					AssignedTimestamp = json.AssignedTimestamp,

					CompletedTimestamp = json.CompletedTimestamp,
					MemberLessonId = json.MemberLessonId,
					ModelLessonId = json.ModelLessonId,
					Name = json.Name,
					NewLesson = json.NewLesson,
					StartedTimestamp = json.StartedTimestamp,
					TeacherPathLessonInstanceId = json.TeacherPathLessonInstanceId
				};
				
				payload.MemberLessonInfo.Add( id, info );
			}

			payload.ActivityInfo = new Dictionary<string, Dictionary<string, IActivityInfo>>();
			// Each lesson id gets its own inner dictionary of activities; lesson L with activities
			// A and B becomes ActivityInfo[L][A] and ActivityInfo[L][B].
			foreach( var lesson in jsonFromApi.ActivityInfo ) {
				string lessonId = lesson.Key;

				Dictionary<string, MyLessonsJson.SampleActivityInfo> activityDict = lesson.Value;

				payload.ActivityInfo.Add( lessonId, new Dictionary<string, IActivityInfo>() );
				
				foreach( var activity in activityDict ) {
					string activityId = activity.Key;
					MyLessonsJson.SampleActivityInfo activityJson = activity.Value;
					
					ActivityInfo activityInfo = new ActivityInfo{
						Completed = activityJson.Completed,
						Completion_count = activityJson.Completion_count,
						Description = activityJson.Description,
						Icon = activityJson.Icon,
						IconOriginal = activityJson.IconOriginal,
						IconText = activityJson.IconText,
						Id = activityJson.Id,
						Metatype = activityJson.Metatype,
						Sound = activityJson.Sound,
						Type = activityJson.Type,
						Url = activityJson.Url
					};
					
					// Activity ids come from one inner dictionary, so Add can't meet a duplicate
					// within a lesson.
					payload.ActivityInfo[ lessonId ].Add( activityId, activityInfo );
				}
			}

			return payload;
		}


	}
}
