/*
 * Data model for the parent-notification web service response, read with Newtonsoft.Json. The four
 * dictionaries hold the notifications and the assessments, assessment groups and users they refer
 * to, each keyed by id. NotificationCount and RemoveNotification work only on the notification
 * dictionary.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYDAVIK.PA.V2
{
  [Serializable]
  public class ParentNotificationsPayload : Payload, INotificationPayload
  {

  	/// <summary>
  	/// JSON object keys become int or long dictionary keys, and each dictionary is read through
  	/// ObjectOrEmptyArrayConverter.
  	/// </summary>
  	[JsonProperty("notification_info")]
    [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<int, ParentNotificationInfo>>))]
  	public Dictionary<int, ParentNotificationInfo> notificationInfo;
  	[JsonProperty("assessment_info")]
    [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<int, ParentNotificationAsssessmentInfo>>))]
  	public Dictionary<int, ParentNotificationAsssessmentInfo> assessmentInfo;
  	[JsonProperty("assessment_group_info")]
    [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<int, ParentNotificationAssesmentGroupInfo>>))]
  	public Dictionary<int, ParentNotificationAssesmentGroupInfo> assessmentGroupInfo;
  	[JsonProperty("user_info")]
    [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<long, ParentNotificationUserInfo>>))]
    public Dictionary < long, ParentNotificationUserInfo  > userInfo;

    public ParentNotificationsPayload()
    {
  	}

  	/// <summary>
  	/// A missing or null notification map counts as 0 rather than throwing.
  	/// </summary>
  	public int NotificationCount
  	{
  		get
  		{
  			if (notificationInfo == null)
  			{
  				return 0;
  			}
  			return notificationInfo.Count;
  		}
  	}

  	/// <summary>
  	/// Removing an id that is absent does nothing, but when notificationInfo is null this throws,
  	/// unlike NotificationCount.
  	/// </summary>
  	public void RemoveNotification(int notificaitonId)
  	{
  		notificationInfo.Remove(notificaitonId);
  	}
  }

  [Serializable]
  public class ParentNotificationInfo
  {
  	public int id;

  	[JsonProperty("user_id")]
  	public long userId;

  	[JsonProperty("assessment_id")]
  	public int assessmentId;

  	[JsonProperty("assessment_instance_id")]
  	public int assessmentInstanceId;

  	public ParentNotificationInfoType type;

  	public enum ParentNotificationInfoType
  	{
  		TOUR,
  		IN_PROGRESS,
  		NEVER_STARTED
  	}
  }

  [Serializable]
  public class ParentNotificationAsssessmentInfo
  {
  	[JsonProperty("assessment_id")]
  	public int assessmentId;

  	[JsonProperty("assessment_name")]
  	public string assessmentName;

  	[JsonProperty("assessment_group_id")]
  	public int assessmentGroupId;
  }

  [Serializable]
  public class ParentNotificationAssesmentGroupInfo
  {
  	public int id;

  	public string name;

  	[JsonProperty("parent_id")]
  	public int parentId;
  }

  [Serializable]
  public class ParentNotificationUserInfo
  {
  	public long id;

  	public string username;
  }
}
