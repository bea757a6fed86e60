/*
 * Builds key-value dictionaries for activity and load-time analytics and passes them through
 * LogEvent to AnalyticsReporter.SendUnityCustomEvent. Activity methods add the last scene name and
 * navigation parameters from SceneLoader. Load methods read the elapsed time of a TimeTracker
 * timer, then stop and delete it once used. LogEvent adds elapsed time, build version and user id
 * to every event. Each public method catches and logs its own exceptions, so analytics errors do
 * not reach the caller.
 */
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace CYDAVIK.Analytics.V1
{
	public class UnityAnalyticsHandler
	{
		/// <summary>
		/// The arguments go in first and AddExtraData runs after, so the navigation parameters
		/// "cid" and "game_engine" overwrite cid and engineType when present. level is added only
		/// when it is not null.
		/// </summary>
		public static void LogActivityStart(object cid, object gameId, object engineType, object level = null)
		{
			try
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>
				{
					{
						"cid",
						cid
					},
					{
						"gameId",
						gameId
					},
					{
						"engineType",
						engineType
					},
					{
						"lastArea",
						SceneLoader.instance.LastSceneName
					}
				};
				if (level != null)
				{
					dictionary["level"] = level;
				}
				UnityAnalyticsHandler.AddExtraData(dictionary);
				UnityAnalyticsHandler.LogEvent("activityStart", dictionary);
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
			}
		}
		/// <summary>
		/// Same shape as LogActivityCancel; only the event name differs.
		/// </summary>
		public static void LogActivityEnd(object gameId)
		{
			try
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>
				{
					{
						"gameId",
						gameId
					},
					{
						"lastArea",
						SceneLoader.instance.LastSceneName
					}
				};
				UnityAnalyticsHandler.AddExtraData(dictionary);
				UnityAnalyticsHandler.LogEvent("activityEnd", dictionary);
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
			}
		}
		public static void LogActivityCancel(object gameId)
		{
			try
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>
				{
					{
						"gameId",
						gameId
					},
					{
						"lastArea",
						SceneLoader.instance.LastSceneName
					}
				};
				UnityAnalyticsHandler.AddExtraData(dictionary);
				UnityAnalyticsHandler.LogEvent("activityCancel", dictionary);
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
			}
		}
		/// <summary>
		/// Does nothing unless a timer exists under key. engineType falls back to the "game_engine"
		/// navigation parameter only when the argument is null or empty.
		/// </summary>
		public static void LogActivityLoaded(string key, string engineType)
		{
			try
			{
				if (TimeTracker.Contains(key))
				{
					TimeTracker.Stop(key);
					float elapsedTime = TimeTracker.GetElapsedTime(key);
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					dictionary["loadTime"] = elapsedTime;
					dictionary["deviceModel"] = SystemInfo.deviceModel;
					dictionary["networkType"] = UnityAnalyticsHandler.GetNetworkType();
					dictionary["systemMemorySize"] = SystemInfo.systemMemorySize;
					dictionary["graphicsMemorySize"] = SystemInfo.graphicsMemorySize;
					dictionary["engineType"] = engineType;
					if (SceneLoader.instance.navigateParameters.ContainsKey("cid"))
					{
						dictionary["cid"] = SceneLoader.instance.navigateParameters["cid"];
					}
					if (string.IsNullOrEmpty(engineType) && SceneLoader.instance.navigateParameters.ContainsKey("game_engine"))
					{
						dictionary["engineType"] = SceneLoader.instance.navigateParameters["game_engine"];
					}
					UnityAnalyticsHandler.LogEvent("activityLoaded", dictionary);
					// Deleting the timer means a second call with the same key sends nothing.
					TimeTracker.Delete(key);
					Debug.LogFormat("<color=orange>Analytics: </color>LogActivityLoaded({0}, {1}) = {2},", new object[]
					{
						key,
						dictionary["engineType"],
						elapsedTime
					});
				}
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
			}
		}
		/// <summary>
		/// Unlike LogActivityLoaded, an elapsed time of zero sends no event, but the timer is still
		/// deleted. A dictionary passed in by the caller gets the timing and device keys added in
		/// place.
		/// </summary>
		public static void LogLoadEvent(string eventKey, string timerKey, Dictionary<string, object> analyticsData = null)
		{
			try
			{
				if (TimeTracker.Contains(timerKey))
				{
					TimeTracker.Stop(timerKey);
					float elapsedTime = TimeTracker.GetElapsedTime(timerKey);
					if (elapsedTime > 0f)
					{
						if (analyticsData == null)
						{
							analyticsData = new Dictionary<string, object>();
						}
						analyticsData["loadTime"] = elapsedTime;
						analyticsData["deviceModel"] = SystemInfo.deviceModel;
						analyticsData["networkType"] = UnityAnalyticsHandler.GetNetworkType();
						analyticsData["systemMemorySize"] = SystemInfo.systemMemorySize;
						analyticsData["graphicsMemorySize"] = SystemInfo.graphicsMemorySize;
						UnityAnalyticsHandler.LogEvent(eventKey, analyticsData);
					}
					TimeTracker.Delete(timerKey);
					Debug.LogFormat("<color=orange>Analytics: </color>LogLoadEvent({0}, {1}) = {2}", new object[]
					{
						eventKey,
						timerKey,
						elapsedTime
					});
				}
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
			}
		}
		/// <summary>
		/// A null dictionary is replaced; otherwise the caller's dictionary is changed in place.
		/// userId is added only when a UserDataManager instance exists.
		/// </summary>
		public static void LogEvent(string key, Dictionary<string, object> analyticsData)
		{
			try
			{
				if (analyticsData == null)
				{
					analyticsData = new Dictionary<string, object>();
				}
				// Seconds since startup, unaffected by Time.timeScale.
				analyticsData["clientElapsedTime"] = Time.unscaledTime;
				analyticsData["buildVersion"] = Application.version;
				if (UserDataManager.instance != null)
				{
					analyticsData["userId"] = UserDataManager.instance.GetUserID();
				}
				AnalyticsReporter.SendUnityCustomEvent(key, analyticsData);
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
			}
		}
		/// <summary>
		/// Renames navigation parameters to analytics keys, for example "pathid" to "pathId" and
		/// "game_engine" to "engineType". Its own try/catch lets the event still be logged with
		/// whatever keys were added before a failure.
		/// </summary>
		private static void AddExtraData(Dictionary<string, object> analyticsData)
		{
			try
			{
				if (SceneLoader.instance.navigateParameters.ContainsKey("pathid"))
				{
					analyticsData["pathId"] = SceneLoader.instance.navigateParameters["pathid"];
				}
				if (SceneLoader.instance.navigateParameters.ContainsKey("lessonid"))
				{
					analyticsData["lessonId"] = SceneLoader.instance.navigateParameters["lessonid"];
				}
				if (SceneLoader.instance.navigateParameters.ContainsKey("cid"))
				{
					analyticsData["cid"] = SceneLoader.instance.navigateParameters["cid"];
				}
				if (SceneLoader.instance.navigateParameters.ContainsKey("game_engine"))
				{
					analyticsData["engineType"] = SceneLoader.instance.navigateParameters["game_engine"];
				}
				if (SceneLoader.instance.navigateParameters.ContainsKey("member_lesson_id"))
				{
					analyticsData["memberLessonId"] = SceneLoader.instance.navigateParameters["member_lesson_id"];
				}
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
			}
		}
		/// <summary>
		/// Maps Unity's reachability to a label; any value other than the three listed gives
		/// "UNKNOWN".
		/// </summary>
		private static string GetNetworkType()
		{
			NetworkReachability internetReachability = Application.internetReachability;
			if (internetReachability == NetworkReachability.NotReachable)
			{
				return "Offline";
			}
			if (internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
			{
				return "Carrier";
			}
			if (internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
			{
				return "UNKNOWN";
			}
			return "WiFi";
		}
	}
}
