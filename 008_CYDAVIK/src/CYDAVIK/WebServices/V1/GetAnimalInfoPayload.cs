/*
 * Json.NET shapes for animal data. One payload lists animal names as strings, and the other maps
 * keys to AnimalInfo records. Each record carries facts and related activities grouped by kind,
 * reusing ActivityGroupInfo for every activity. Both payloads read the same "animal_info" key, so
 * the response's shape decides which one fits.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using CYDAVIK.Classroom.V1;

namespace CYDAVIK.WebServices.V1
{
  public class AnimalEnumeratePayload : Payload
  {
    [JsonProperty("animal_info")]
    public List<string> m_assets = new List<string>();
  }
}


/// <summary>
/// Animal
/// </summary>
public class AnimalInfo
{
  [JsonProperty("name")]
  public string m_name;

  [JsonProperty("mobile_movie_path")]
  public string m_moviePath;

  [JsonProperty("sound_path")]
  public string m_soundPath;

  [JsonProperty("sound_paths")]
  public string[] m_soundList;

  [JsonProperty("facts")]
  public Fact[] m_facts;
  [JsonProperty("section")]
  public string m_section;
  [JsonProperty("related_activities")]
  [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<RelatedActivities>))]
  public RelatedActivities m_activities;
}

public class RelatedActivities
{
  [JsonProperty("art")]
  public Dictionary<string, ActivityGroupInfo> m_artActivities;
  [JsonProperty("books")]
  public Dictionary<string, ActivityGroupInfo> m_bookActivities;
  [JsonProperty("games")]
  public Dictionary<string, ActivityGroupInfo> m_gameActivities;
  [JsonProperty("puzzles")]
  public Dictionary<string, ActivityGroupInfo> m_puzzleActivities;
  [JsonProperty("music")]
  public Dictionary<string, ActivityGroupInfo> m_musicActivities;
}

public class Fact
{
  [JsonProperty("id")]
  public string m_id;

  [JsonProperty("text")]
  public string m_text;

  [JsonProperty("sound_path")]
  public string m_soundPath;

  /// <summary>
  /// Because this two-argument constructor is the only one, Json.NET builds a Fact by matching the
  /// "id" and "text" keys to the parameters by name. It then sets m_soundPath from "sound_path".
  /// </summary>
  public Fact(string id, string text)
  {
    m_id = id;
    m_text = text;
  }
}


namespace CYDAVIK.WebServices.V1
{
  public class GetAnimalInfoPayload
  {
    [JsonProperty("animal_info")]
    public Dictionary<string, AnimalInfo> m_assets = new Dictionary<string, AnimalInfo>();
  }
}
