using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
	/// <summary>
	/// An object containing the CHF data related to ArtInfo
	/// <para> Activity ID </para> 
	///	Set from json data.
	/// <para> File name </para>
	///		Set from json data.
	/// <para> Compatable Colors </para>
	///		Set from json data.
	/// </summary>
	public class ArtInfo
	{
		/// <summary>
		/// The ID associated with this particular ArtActivity
		/// </summary>
		[JsonProperty("activity_id")]
		public int m_activityId = 0;

		/// <summary>
		/// The JSON key is trace_image even though the field is named m_fileName.
		/// </summary>
		[JsonProperty("trace_image")]
		/// <summary>
		/// The name of the string file on the server directory
		/// </summary>
		public string m_fileName = string.Empty;

		[JsonProperty("available_colors")]
		/// <summary>
		/// The collection of colors available for that artwork.
		/// </summary>
		public List<Color32> m_availableColors = null;

        [JsonProperty("text_colors")]
        public List<Color32> m_textColors = null;


        [JsonProperty("point_list")]
        protected string[] m_dots;

        private List<DotsInfo> m_dotsInfo;

        /// <summary>
        /// The list is rebuilt from m_dots on every get, and the last entry is always dropped. An
        /// empty array gives an empty list. While m_dots is null, this returns the last list built,
        /// or null if none has been built yet.
        /// </summary>
        public List<DotsInfo> dotsInfo
        {
            get {
                if (m_dots != null)
                {
                    List<DotsInfo> tempDotsInfo = new List<DotsInfo>();

                    foreach (var point in m_dots)
                    {
                        tempDotsInfo.Add(new DotsInfo(point));
                    }
                    if (tempDotsInfo.Count > 0)
                    {
                        tempDotsInfo.RemoveAt(tempDotsInfo.Count - 1);
                    }
                    m_dotsInfo = tempDotsInfo;
                } 
                return m_dotsInfo;
            }
        }
    }

    public class ArtLevel : Level
    {

    }
}
