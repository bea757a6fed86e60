using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Json settings from the own popup content file of the popup
/// </summary>
public class PopUpContent
{
    /// <summary>
    /// The "customEvents" key maps to a single object, not a list. The dictionaries start empty, so
    /// they stay non-null when their keys are absent.
    /// </summary>
    [JsonProperty("customEvents")]
    public CustomEvent m_customEvent;
    
    [JsonProperty("buttons")]
    public Dictionary<string, string> m_buttons = new Dictionary<string, string>();
    
    [JsonProperty("view")]
    public Dictionary<string,string> m_view = new Dictionary<string, string>();
}
