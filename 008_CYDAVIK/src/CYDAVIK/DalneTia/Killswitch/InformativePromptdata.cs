/*
 * JSON shapes for informative prompts. Each prompt holds its message, title, background image and
 * button labels, a repeat frequency and display limit, and a count and time of past displays. The
 * payload maps string keys to prompts and starts as an empty dictionary.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.Killswitch
{
    [Serializable]
    public class InformativePrompt
    {
        [JsonProperty("repeat_freq")]
        public double m_repeatFrequency = 1.00;
        [JsonProperty("display_max")]
        public int m_maxDisplays = 5;
        [JsonProperty("message")]
        public string m_message = "";
        [JsonProperty("title")]
        public string m_title = "";
        [JsonProperty("image_bg")]
        public string m_imageBG = "";
        [JsonProperty("button_text")]
        public List<string> m_buttonNames;
        [JsonProperty("display_count")]
        public int m_displayCount = 0;
        /// <summary>
        /// new DateTime() is DateTime.MinValue, the default when no display time is given.
        /// </summary>
        [JsonProperty("last_display")]
        public DateTime m_lastDisplay = new DateTime();

        /// <summary>
        /// The button array is copied into a new list, so later changes to the array do not reach
        /// the prompt; a null array makes the List constructor throw ArgumentNullException.
        /// </summary>
        public InformativePrompt(double repeatFrequency, int maxDisplay, string message, string title, string bgImage, string[] buttonText, int displayCount = 0, DateTime lastDisplay = new DateTime())
        {
            m_repeatFrequency = repeatFrequency;
            m_maxDisplays = maxDisplay;
            m_message = message;
            m_title = title;
            m_displayCount = displayCount;
            m_lastDisplay = lastDisplay;
            m_buttonNames = new List<string>(buttonText);
            m_imageBG = bgImage;
        }

        /// <summary>
        /// Lets Json.NET build an instance field by field. Fields keep their initializers, and
        /// m_buttonNames stays null unless the JSON has "button_text".
        /// </summary>
        public InformativePrompt() { }
    }

    public class InformativePromptPayload
    {
        [JsonProperty("prompts")]
        public Dictionary<string, InformativePrompt> prompts = new Dictionary<string, InformativePrompt>();
    }

}
