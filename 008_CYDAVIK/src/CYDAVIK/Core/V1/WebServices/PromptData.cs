using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
    /// <summary>
    /// A server-defined prompt. Version and OS limits are kept as strings, not parsed here.
    /// </summary>
    public class PromptData
    {
        [JsonProperty("identifier")]                public string    m_identifier;
        [JsonProperty("device")]                    public string    m_device; // Device type and model number
        [JsonProperty("api_vers")]                  public int       m_apiVersion; // GatePro Api Version, used to control backwards incompatibility, to all enough notifications to stop displaying
        [JsonProperty("exclusion")]                 public string[]  m_exclusion; // contextual exclusion rules
        [JsonProperty("app_vers_min")]              public string    m_appVersionMin;
        [JsonProperty("app_vers_max")]              public string    m_appVersionMax;
        [JsonProperty("repeat_freq")]               public int       m_repeatFrequency;
        [JsonProperty("display_max")]               public int       m_displayMax;
        [JsonProperty("os_min")]                    public string    m_osMin;
        [JsonProperty("os_max")]                    public string    m_osMax;
        [JsonProperty("image_bg")]                  public string    m_imageBG;
        [JsonProperty("title")]                     public string    m_title;
        [JsonProperty("message")]                   public string    m_message;
        [JsonProperty("button_text")]               public string[]  m_buttonNames;
        [JsonProperty("action")]                    public string    m_action; // launch app, launch app to page, redirect url, close
    }
}
