/*
 * Builds argument payloads for starting, cancelling and ending activities and sends them to named
 * endpoints through WebClientBridge. For start, cancel and end, the dictionary entry point first
 * runs a private Build method. That method reads known keys, parses the numeric ones and attaches
 * an analytics payload from AnalyticsTranslator; when it returns null, the call stops without
 * sending a request. The typed overloads serialize the argument to JSON under an "arguments" key,
 * call ForceSend on AnalyticsReporter, and then send the request with the caller's callback. A pet
 * id stored in PlayerPrefs sets the start area to petpark, replaces the pet id in the end payload,
 * and is deleted on cancel and on end.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using System;
    using System.Collections.Generic;

	using CYDAVIK.Analytics.V1;
	using CYDAVIK.WebServices.V1;

    public class ActivityApiHandler
    {
        /// <summary>
        /// Key used both in the incoming parameters and in PlayerPrefs. Its presence in PlayerPrefs
        /// decides the start area and the pet id sent on end.
        /// </summary>
        private readonly string PET_ID_KEY = "pet_id";
        private readonly string PET_PARK_AREA = "petpark";

        public ActivityApiHandler()
        {
        }

        /// <summary>
        /// BuildStartActivityArgs returns null when args is null or has no "cid". No request is
        /// sent in that case.
        /// </summary>
        public void StartActivity<T>(Dictionary<string, string> args, Action<T> callback)
            where T : WebServicesResponse
        {
            var startActivityArgs = BuildStartActivityArgs(args);
            if (startActivityArgs == null) return;
            this.StartActivity(startActivityArgs, callback);
        }

        public void StartActivity<T>(StartActivityArgument args, Action<T> callback) where T : WebServicesResponse
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // The platform is written directly as "android" here, not read from
            // PlatformHelper.PlatformName, though both give the same string.
            const string platform = "android";
            dict["Platform"] = platform;
            dict["arguments"] = args.ToJSONString();
			UnityEngine.Debug.LogWarning("Start Activity BI: " + dict["arguments"]);
			// ForceSend is called, and the request is then sent straight away in the same call.
			// Nothing here waits for any completion signal from the flush.
			MonoBehaviourSingleton<AnalyticsReporter>.instance.ForceSend();
			this.StartActivity_AnalyticsDone(dict, callback);
		}

		private void StartActivity_AnalyticsDone<T>(Dictionary<string, string> dict, Action<T> callback) where T : WebServicesResponse
		{
			WebClientBridge.Instance.SendRequest(WebClientBridge.USER_START_ACTIVITY, dict, callback);
		}
        /// <summary>
        /// There is no null check on this path, because BuildStartUserArtActivityArgs always
        /// returns an argument, even when args is null.
        /// </summary>
        public void StartJigsawFromUserArt<T>(Dictionary<string, string> args, System.Action<T> callback) where T : WebServicesResponse
        {
            var startArgs = BuildStartUserArtActivityArgs(args, StartUserArtArgument.StartUserArtActivityType.jigsaw);
            this.StartUserArtActivity(startArgs, callback);
        }

		public void StartFreeDrawFromUserArt<T>(Dictionary<string, string> args, System.Action<T> callback) where T : WebServicesResponse
		{
			var startArgs = BuildStartUserArtActivityArgs(args, StartUserArtArgument.StartUserArtActivityType.freedraw);
			this.StartUserArtActivity(startArgs, callback);
		}

		public void StartUserArtActivity<T>(StartUserArtArgument args, System.Action<T> callback) where T : WebServicesResponse
        {
            // Unlike StartActivity, no Platform entry is added; only the serialized arguments are
            // sent.
            Dictionary<string, string> dict = new Dictionary<string, string>();

            dict["arguments"] = args.ToJSONString();

            UnityEngine.Debug.Log("StartUserArtActivity args: " + dict["arguments"]);
			MonoBehaviourSingleton<AnalyticsReporter>.instance.ForceSend();
			this.StartUserArtActivity_AnalyticsDone(dict, callback);
		}

		private void StartUserArtActivity_AnalyticsDone<T>(Dictionary<string, string> dict, Action<T> callback) where T : WebServicesResponse
        {
			WebClientBridge.Instance.SendRequest(WebClientBridge.USER_START_USER_ART_ACTIVITY, dict, callback);
        }

        public void CancelActivity<T>(long gameResultId, Dictionary<string, string> parameters, Action<T> callback)
            where T : WebServicesResponse
        {
            // The build step logs the cancel to Unity analytics and clears any stored pet id
            // before its own null check. Both therefore happen even when no request follows.
            var args = BuildCancelActivityArgs(gameResultId, parameters);
            if (args == null) return;

            this.CancelActivity(args, callback);
        }

        public void CancelActivity<T>(CancelActivityArgument args, Action<T> callback) where T : WebServicesResponse
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            dict["arguments"] = args.ToJSONString();
			UnityEngine.Debug.LogWarning("Cancel Activity BI: " + dict["arguments"]);
			MonoBehaviourSingleton<AnalyticsReporter>.instance.ForceSend();
			this.CancelActivity_AnalyticsDone(dict, callback);
		}

		private void CancelActivity_AnalyticsDone<T>(Dictionary<string, string> dict, Action<T> callback) where T : WebServicesResponse
		{
			WebClientBridge.Instance.SendRequest(WebClientBridge.USER_CANCEL_ACTIVITY, dict, callback);
		}

		public void EndActivity<T>(long gameResultId, Dictionary<string, string> args, Action<T> callback)
            where T : WebServicesResponse
        {
            var endActivityArgument = BuildEndActivityArgs(gameResultId, args);
            if (endActivityArgument == null) return;
            this.EndActivity(endActivityArgument, callback);
        }

        public void EndActivity<T>(EndActivityArgument args, Action<T> callback) where T : WebServicesResponse
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            dict["arguments"] = args.ToJSONString();
			UnityEngine.Debug.LogWarning("End Activity BI: " + dict["arguments"]);
			MonoBehaviourSingleton<AnalyticsReporter>.instance.ForceSend();
			this.EndActivity_AnalyticsDone(dict, callback);
		}

		private void EndActivity_AnalyticsDone<T>(Dictionary<string, string> dict, Action<T> callback) where T : WebServicesResponse
		{
			WebClientBridge.Instance.SendRequest(WebClientBridge.USER_END_ACTIVITY, dict, callback);
		}
		/// <summary>
		/// Sends the caller's dictionary unchanged to the activity_get_type endpoint, with no
		/// analytics flush and no logging.
		/// </summary>
		public void GetActivityType<T>(Dictionary<string, string> dict, Action<T> callback) where T : WebServicesResponse
        {
            WebClientBridge.Instance.SendRequest(WebClientBridge.ACTIVITY_GET_TYPE, dict, callback);
        }

        /// <summary>
        /// Returns null unless parameters contains "cid". The optional keys default to pathid 0,
        /// lessonid 0, level 1, bid 0 and an empty area.
        /// </summary>
        private StartActivityArgument
            BuildStartActivityArgs(Dictionary<string, string> parameters)
        {
            if (parameters == null || !parameters.ContainsKey("cid"))
            {
                return null;
            }

            string cid = "0", pathId = "0", lessonId = "0", level = "1", blockId = "0";

            string area = string.Empty;

            if (parameters.ContainsKey("cid"))
            {
                cid = parameters["cid"];
            }

            // Only the first id of a comma-separated list is kept, so "12,34" becomes "12".
            if (cid.Contains(","))
            {
                cid = cid.Substring(0, cid.IndexOf(","));
            }

            if (parameters.ContainsKey("pathid"))
            {
                pathId = parameters["pathid"];
            }

            if (parameters.ContainsKey("lessonid"))
            {
                lessonId = parameters["lessonid"];
            }

            if (parameters.ContainsKey("level"))
            {
                level = parameters["level"];
            }

            if (parameters.ContainsKey("bid"))
            {
                blockId = parameters["bid"];
            }

            if (parameters.ContainsKey("area"))
            {
                area = parameters["area"];
            }

            // The "site" entry is removed from the analytics payload before it is attached. The
            // cancel and end builders do the same.
            var analyticsInfo = BuildAnalyticsInfo(parameters);
            if (analyticsInfo.m_kvp.ContainsKey("site"))
            {
                analyticsInfo.m_kvp.Remove("site");
            }

            Dictionary<string, string> optionalInfo = new Dictionary<string, string>();
            // optionalInfo always carries the platform. game_engine and the pet id are copied only
            // when they appear in parameters.
            optionalInfo.Add("platform", PlatformHelper.PlatformName);

            if (parameters.ContainsKey("game_engine"))
            {
                optionalInfo.Add("game_engine", parameters["game_engine"]);
            }
            
            if (parameters.ContainsKey(PET_ID_KEY))
            {
                optionalInfo.Add(PET_ID_KEY, parameters[PET_ID_KEY]);
            }

            StartActivityArgument.StartActivityArgumentsBuilder builder =
                new StartActivityArgument.StartActivityArgumentsBuilder(cid);

            // A value that cannot be parsed falls back to 0. Level defaults to "1" only when its
            // key is absent, so a level of "abc" becomes 0 while a missing level stays 1.
            int parsedInt = 0;
            if (int.TryParse(lessonId, out parsedInt))
            {
                builder.lessonId(parsedInt);
            }
            else
            {
                builder.lessonId(0);
            }
            
            //Area
            if (!String.IsNullOrEmpty(area))
            {
                builder.area(area);
            }

            
            // This area call comes after the one from parameters, so when a pet id is stored the
            // builder receives "petpark" last.
            if (UnityEngine.PlayerPrefs.HasKey(PET_ID_KEY))
            {
                builder.area(PET_PARK_AREA);
            }
            

            if (int.TryParse(pathId, out parsedInt))
            {
                builder.pathId(parsedInt);
            }
            else
            {
                builder.pathId(0);
            }

            if (int.TryParse(level, out parsedInt))
            {
                builder.level(parsedInt);
            }
            else
            {
                builder.level(0);
            }

            builder.analyticsInfo(analyticsInfo);
            builder.optionalInfo(optionalInfo);

            return builder.Build();
        }

        /// <summary>
        /// Never returns null. With null parameters it logs an error and returns an argument that
        /// holds only the activity type.
        /// </summary>
        private StartUserArtArgument BuildStartUserArtActivityArgs(Dictionary<string, string> parameters,
            StartUserArtArgument.StartUserArtActivityType activityType)
        {
            var analyticsInfo = this.BuildAnalyticsInfo(parameters);

            StartUserArtArgument.StartUserArtArgumentBuilder builder =
                new StartUserArtArgument.StartUserArtArgumentBuilder(activityType);

            if (parameters == null)
            {
                UnityEngine.Debug.LogError("No Parameters found to construct StartUserArtArgument");
                return builder.Build();
            }

            string image_path = string.Empty;
            string pathId = "0", lessonId = "0", activityLevel = "1";

            // TryGetValue sets its out value to null for a missing key, which replaces the
            // defaults above. int.TryParse then fails and that builder setter is skipped, and a
            // missing imgurl gives a null image path.
            parameters.TryGetValue("imgurl", out image_path);
            parameters.TryGetValue("pathid", out pathId);
            parameters.TryGetValue("lessonid", out lessonId);
            parameters.TryGetValue("level", out activityLevel);

            builder.imagePath(image_path);

            int parsed_lessonId = 0;
            if(int.TryParse(lessonId, out parsed_lessonId)) {
                builder.lessonId(parsed_lessonId);
            }

            int parsed_pathId = 0;
            if (int.TryParse(pathId, out parsed_pathId))
            {
                builder.pathId(parsed_pathId);
            }

            int parsed_activityLevel = 0;
            if (int.TryParse(activityLevel, out parsed_activityLevel))
            {
                builder.activityLevel(parsed_activityLevel);
            }

            builder.analyticsInfo(analyticsInfo);

            return builder.Build();
        }

        /// <summary>
        /// Logging the cancel and deleting the stored pet id both happen before the null check, so
        /// they run even when this returns null.
        /// </summary>
        private CancelActivityArgument BuildCancelActivityArgs(long gameResultId, Dictionary<string, string> parameters)
        {
            CYDAVIK.Analytics.V1.UnityAnalyticsHandler.LogActivityCancel( gameResultId );
            
            if (UnityEngine.PlayerPrefs.HasKey(PET_ID_KEY))
            {
                UnityEngine.PlayerPrefs.DeleteKey(PET_ID_KEY);
            }
            if (parameters == null)
            {
                return null;
            }

            CancelActivityArgument.CancelActivityArgumentsBuilder builder =
                new CancelActivityArgument.CancelActivityArgumentsBuilder(gameResultId);

            var analyticsInfo = this.BuildAnalyticsInfo(parameters);
            if (analyticsInfo.m_kvp.ContainsKey("site"))
            {
                analyticsInfo.m_kvp.Remove("site");
            }

            return builder.AnalyticsInfo(analyticsInfo).Build();
        }

        private EndActivityArgument BuildEndActivityArgs(long gameResultId, Dictionary<string, string> parameters)
        {
            // Null parameters return here before the end is logged, unlike cancel, which logs
            // first.
            if (parameters == null)
            {
                UnityEngine.Debug.LogError("No parameter found to construct EndActivity!");
                return null;
            }


            CYDAVIK.Analytics.V1.UnityAnalyticsHandler.LogActivityEnd( gameResultId );
            
            // Stays -1 when custom_Points is absent. A present value must be an integer string,
            // because int.Parse is used here rather than TryParse.
            int customPoints = -1;

            string teacherLessonId = "0", memberLessonId = "0", lessonId = "0", pet_id = string.Empty, blockid = "0";
            if (parameters.ContainsKey("teachers_lessons_id"))
            {
                teacherLessonId = parameters["teachers_lessons_id"];
            }

            if (parameters.ContainsKey("bid"))
            {
                blockid = parameters["bid"];
            }

            if (parameters.ContainsKey("member_lesson_id"))
            {
                memberLessonId = parameters["member_lesson_id"];
            }

            if (parameters.ContainsKey("lessonid"))
            {
                lessonId = parameters["lessonid"];
            }

            if (parameters.ContainsKey(PET_ID_KEY))
            {
                pet_id = parameters[PET_ID_KEY];
            }

            if (parameters.ContainsKey("custom_Points"))
            {
                customPoints = int.Parse(parameters["custom_Points"]);
            }

            var analyticsInfo = BuildAnalyticsInfo(parameters);
            if (analyticsInfo.m_kvp.ContainsKey("site"))
            {
                analyticsInfo.m_kvp.Remove("site");
            }

            // The builder gets gameResultId and customPoints, and the three remaining numeric
            // positions plus the one after gameResultId are passed as 0.
            EndActivityArgument.EndActivityArgumentsBuilder builder =
                new EndActivityArgument.EndActivityArgumentsBuilder(gameResultId, 0, customPoints, 0, 0, 0);

            // If the parameters carry a pet id and PlayerPrefs also has one, the stored one below
            // replaces it.
            if (parameters.ContainsKey(PET_ID_KEY))
            {
                builder.optionalArgs.Add(PET_ID_KEY, pet_id);
            }

            if (UnityEngine.PlayerPrefs.HasKey(PET_ID_KEY))
            {
                // The stored value is sent as a long rather than a string, and an unparsable value
                // becomes 0. Deleting the key afterwards means a later start no longer gets the
                // petpark area.
                var petIdString = UnityEngine.PlayerPrefs.GetString(PET_ID_KEY);
                long petIdLong = 0;
                long.TryParse(petIdString, out petIdLong);
                builder.optionalArgs[PET_ID_KEY] = petIdLong;
                UnityEngine.PlayerPrefs.DeleteKey(PET_ID_KEY);
            }

            // When present, teachers_lessons_id must be an integer string because it goes through
            // int.Parse. The block id and member lesson id are passed on as strings.
            return builder
                .TeacherLessonId(int.Parse(teacherLessonId))
                .AnalyticsInfo(analyticsInfo)
                .BlockId(blockid)
                .MemberLessonId(memberLessonId)
                .Build();
        }

        /// <summary>
        /// Returns null for null args. Every caller that reads m_kvp from the result has already
        /// checked that its parameters are not null.
        /// </summary>
        private BaseEventLogPayload BuildAnalyticsInfo(Dictionary<string, string> args)
        {
            if (args == null)
                return null;

            return MonoBehaviourSingleton<AnalyticsTranslator>.instance.GetBaseEventLogPayloadForActivities(args);
        }
    }
}
