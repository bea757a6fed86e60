using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.TeacherLanding
{
	/// <summary>
	/// Class for teacher infomation
	/// </summary>
	public class TeacherInfo
	{
		/// <summary>
		/// Id of the teacher
		/// </summary>
		[JsonProperty("id")]
		public string m_id;
		
		/// <summary>
		/// Name of the teacher
		/// </summary>
		[JsonProperty("firstname")]
		public string m_username;
		
		/// <summary>
		/// URL to the teacher's avatar
		/// </summary>
		[JsonProperty("avatar")]
		public string m_avatar;
		
		/// <summary>
		/// Gender of the teacher
		/// </summary>
		[JsonProperty("gender")]
		public string m_gender;
	}
}
