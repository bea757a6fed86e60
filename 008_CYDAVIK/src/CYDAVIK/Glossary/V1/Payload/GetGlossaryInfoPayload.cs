using System.Collections.Generic;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Glossary.V1.Payload
{
	/// <summary>
	/// Answer of activity_get_glossary_info: the book's glossary words and the bundle holding
	/// their pictures. Field names match the JSON keys.
	/// </summary>
	public class GetGlossaryInfoPayload : CYDAVIK.WebServices.V1.Payload
	{
		public Dictionary<string, object> unity_bundle_info;
		public List<GlossaryWordInfo> words = new List<GlossaryWordInfo>();

		public class GlossaryWordInfo
		{
			public string word;
			public string definition;
			public string image;
			public string sound;
		}
	}
}
