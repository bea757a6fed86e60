/*
 * Data shapes that Json.NET fills from an activity-group web response. The response wraps one page
 * payload, and that payload holds a plain array of activity IDs next to a string-keyed map of
 * per-activity records.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Classroom.V1
{
  [System.Serializable]
  public class ActivityGroupInfoPayload : CYDAVIK.WebServices.V1.Payload
  {
    [JsonProperty("id")]
    public string m_pageId;

    [JsonProperty("name")]
    public string m_pageName;

    [JsonProperty("activity_ids")]
    public int[] m_acitvityIds;

    [JsonProperty("activity_info")]
    public Dictionary<string, ActivityGroupInfo> m_activityInfo;
  }

  [System.Serializable]
  public class ActivityGroupInfo
  {
    [JsonProperty("id")]
    public int m_id = -1;

    [JsonProperty("type")]
    public string m_type = string.Empty;

    [JsonProperty("name")]
    public string m_name = string.Empty;

    [JsonProperty("url")]
    public string m_url = string.Empty;

    [JsonProperty("icon")]
    public string m_icon = string.Empty;

    [JsonProperty("engine_type")]
    public string m_engineType;

    [JsonProperty("flash_only")]
    public int m_flashOnly;

    [JsonProperty("description")]
    public string m_description = string.Empty;

    [JsonProperty("sound")]
    public string m_sound = string.Empty;

    [JsonProperty("icon_text")]
    public string m_iconText = string.Empty;

    /// <summary>
    /// This is a separate JSON key from "icon_text" above, and the two are read into different
    /// fields.
    /// </summary>
    [JsonProperty("icontext")]
    public string m_iconLabel;

    /// <summary>
    /// This field has no JsonProperty name and starts at -1 rather than 0 until something assigns a
    /// count.
    /// </summary>
    public int m_playCount = -1;

    public Action<int> receivedPlayCount;

  }

  [System.Serializable]
  public class ActivityGroupApiResponse : CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<ActivityGroupInfoPayload>
  {
    [JsonProperty("success")]
    public bool m_success;

    [JsonProperty("payload")]
    [JsonConverter(typeof(ObjectOrEmptyArrayConverter<ActivityGroupInfoPayload>))]
    public ActivityGroupInfoPayload m_payload;
  }
}
