using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.TeacherLanding
{
	/// <summary>
	/// Class for student infomation
	/// </summary>
	public class StudentInfo
	{
		/// <summary>
		/// Id of the student
		/// </summary>
		[JsonProperty("id")]
		public string m_id;
		
		/// <summary>
		/// Name of the student
		/// </summary>
		[JsonProperty("firstname")]
		public string m_username;
		
		/// <summary>
		/// URL to the student's avatar
		/// </summary>
		[JsonProperty("avatar")]
		public string m_avatar;
		
		/// <summary>
		/// Gender of the student
		/// </summary>
		[JsonProperty("gender")]
		public string m_gender;
	}
}
