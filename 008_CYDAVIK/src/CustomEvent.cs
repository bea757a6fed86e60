using Newtonsoft.Json;

/// <summary>
/// Tracking by popup
/// </summary>
public class CustomEvent
{
    ///<summary>
    ///Proprty to get the popup view data
    ///</summary>
    [JsonProperty("Appears")]
    public string m_appearEvent;

}
