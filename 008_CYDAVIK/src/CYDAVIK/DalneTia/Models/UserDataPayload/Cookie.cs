/*
 * Cookie record deserialized from JSON, with constructors that copy another cookie field by field
 * so the copy can be changed without touching the source.
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Models.UserDataPayload
{
	// Cookie Data Payload
	public class Cookie 
	{
		[JsonProperty("name")]
		public string m_name;
		[JsonProperty("value")]
		public string m_value;
		[JsonProperty("expire")]
		public int? m_expire;
		[JsonProperty("path")]
		public string m_path;
		[JsonProperty("domain")]
		public string m_domain;
		[JsonProperty("secure")]
		public bool m_secure;

		public Cookie()
		{
			m_name = null;
			m_value = null;
			m_expire = null;
			m_path = null;
			m_domain = null;
			m_secure = false;
		}

		// copy constructor
		public Cookie(Cookie inCookie)
		{
			m_name = inCookie.m_name;
			m_value = inCookie.m_value;
			m_expire = inCookie.m_expire;
			m_path = inCookie.m_path;
			m_domain = inCookie.m_domain;
			m_secure = inCookie.m_secure;
		}

		/// <summary>
		/// Same copy but with a new name. The session handler uses it to build a ulog cookie from
		/// plog, so a plog with value "X" becomes a ulog cookie with value "X".
		/// </summary>
		public Cookie(Cookie inCookie, string inNewName)
		{
			m_name = inNewName;
			m_value = inCookie.m_value;
			m_expire = inCookie.m_expire;
			m_path = inCookie.m_path;
			m_domain = inCookie.m_domain;
			m_secure = inCookie.m_secure;
		}
	}
}
