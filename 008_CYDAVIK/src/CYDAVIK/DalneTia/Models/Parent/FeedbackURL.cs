/*
 * Reads the nested url under the feedback key into a private field; feedbackURL throws if feedback
 * was absent.
 */
using Newtonsoft.Json;

using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class FeedbackURL : Payload
	{
		[JsonProperty("feedback")]
		private URL _url;

		public FeedbackURL ()
		{
		}

		public string feedbackURL
		{
			get
			{
				return _url.url;
			}
		}

		class URL
		{
			[JsonProperty("url")]
			public string url;
		}
	}
}
