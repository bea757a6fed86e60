/*
 * Defines Newtonsoft.Json shapes for a lessons payload: a list of member lesson IDs, plus
 * string-keyed dictionaries for lesson details, per-key activity ID lists and nested activity
 * details. Each JsonProperty maps a snake_case JSON key onto a field or property.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class MyLessonsJson
{
  //==========================================
  //Member Lessons
  [JsonProperty("member_lesson_ids")]
  public List<string> MemberLessonIds;

  [JsonProperty("member_lesson_info")]
  public Dictionary<string, SampleLessonInfo> MemberLessonInfo;

  [JsonProperty("member_activity_ids")]
  public Dictionary<string, List<string>> MemberActivityIds;

  /// <summary>
  /// Has two levels: the outer key selects an inner dictionary, and that inner dictionary maps keys
  /// to activity details.
  /// </summary>
  [JsonProperty("activity_info")]
  public Dictionary<string, Dictionary<string, SampleActivityInfo>> ActivityInfo;

  //==========================================
  public class SampleLessonInfo
  {
    public SampleLessonInfo()
    {
    }

    [JsonProperty("model_lesson_id")]
    public string ModelLessonId { get; set; }

    /// <summary>
    /// The JSON key here is member_lessons_id, which is spelled differently from the top-level
    /// member_lesson_ids.
    /// </summary>
    [JsonProperty("member_lessons_id")]
    public string MemberLessonId { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("instance_type")]
    public string InstanceType { get; set; }

    [JsonProperty("teacher_path_lesson_instance_id")]
    public string TeacherPathLessonInstanceId { get; set; }

    /// <summary>
    /// Like the other timestamps, this stays a raw string, and no date parsing happens here.
    /// </summary>
    [JsonProperty("assigned_timestamp")]
    public string AssignedTimestamp { get; set; }

    [JsonProperty("completed_timestamp")]
    public string CompletedTimestamp { get; set; }

    [JsonProperty("started_timestamp")]
    public string StartedTimestamp { get; set; }

    [JsonProperty("new_lesson")]
    public bool NewLesson { get; set; }
  }
  //==========================================

  public class SampleActivityInfo
  {
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("metatype")]
    public string Metatype { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("icon")]
    public string Icon { get; set; }

    [JsonProperty("icontext")]
    public string IconText { get; set; }

    [JsonProperty("url")]
    public string Url { get; set; }

    [JsonProperty("sound")]
    public string Sound { get; set; }

    [JsonProperty("icon_original")]
    public string IconOriginal { get; set; }

    [JsonProperty("completed")]
    public bool Completed { get; set; }

    /// <summary>
    /// A numeric count, unlike the string fields around it.
    /// </summary>
    [JsonProperty("completion_count")]
    public int Completion_count { get; set; }
  }
}
