using CYDAVIK.WebServices.V1;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Models.Parent
{
	/// <summary>
	/// Holds one Faq on a scene object. SetupData replaces any earlier data with an empty Faq.
	/// </summary>
	public class FaqContainer : MonoBehaviour
	{
		public Faq m_data;

		public void SetupData()
		{
			m_data = new Faq();
		}
	}

	/// <summary>
	/// Reply holding the list of help questions with their answer elements.
	/// </summary>
	public class GetFAQContent : Payload
	{
		/// <summary>
		/// Faqs.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("faqs")]
		public List<Faq> faqs;

		/// <summary>
		/// Throws if faqs is null, which happens when the reply had no "faqs" key.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (Faq faq in faqs)
			{
				sb.Append("\n");
				sb.Append(faq.ToString());
			}

			return string.Format("[GetFAQContent] faqs\n:{0}", sb);
		}

		public override IEndpointError GetErrorObject()
		{
			return new GetFAQContentError(m_error);
		}
	}

	/// <summary>
	/// One piece of an answer. Only the field that matches elementType is expected to be set, and
	/// ToString shows only the text.
	/// </summary>
	public class Element
	{
		/// <summary>
		/// Type of element. (can be TEXT or VIDEO).
		/// </summary>
		[Newtonsoft.Json.JsonProperty("element_type")]
		public string elementType;

		/// <summary>
		/// Text of element if it's an TEXT-type element.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("body_tx")]
		public string bodyTx;

		/// <summary>
		/// Video of element if it's an VIDEO-type element.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("video_content")]
		public VideoContent videoContent;

		public override string ToString()
		{
			return string.Format("[Element] bodyTx:{0}", bodyTx);
		}
	}

	public class VideoContent
	{
		/// <summary>
		/// URL of video
		/// </summary>
		[Newtonsoft.Json.JsonProperty("url")]
		public string url;

		/// <summary>
		/// Secure thumbnail URL of video.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("thumbnail_url")]
		public string thumbnailUrl;

		/// <summary>
		/// Title of video.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("title")]
		public string title;

		/// <summary>
		/// Length of video
		/// </summary>
		[Newtonsoft.Json.JsonProperty("length")]
		public string length;
	}

	/// <summary>
	/// One help question and the ordered elements that make up its answer.
	/// </summary>
	public class Faq
	{
		/// <summary>
		/// Use-able question.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("question_tx")]
		public string questionTx { get; set; }

		/// <summary>
		/// Mapped as an Element objects in json.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("elements")]
		public List<Element> elements { get; set; }

		/// <summary>
		/// Analytics ID of FAQ.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("analytics_id")]
		public string analyticsId;

		/// <summary>
		/// Copy data from source Faq to destination Faq.
		/// </summary>
		public void CopyDataFromSource(Faq p_source)
		{
			// A null source logs an error and leaves this Faq unchanged.
			if (p_source != null)
			{
				// Create the list so the source elements can be appended even when this Faq was
				// built empty.
				if (elements == null)
				{
					elements = new List<Element>();
				}

				if (elements != null && p_source.elements != null)
				{
					// Appends rather than replaces, so copying twice doubles the elements. The
					// Element objects are shared with the source, not cloned.
					foreach (Element e in p_source.elements)
					{
						elements.Add(e);
					}
				}

				questionTx = p_source.questionTx;
				analyticsId = p_source.analyticsId;
			}
			else
			{
				Debug.LogError("Source FAQ was null!");
			}
		}

		public void OnFaqClicked()
		{
			// Opens this question on the FAQ content page.
			ParentDashboard.V1.ParentFAQsMainPage.SetContentPage(this);
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// Throws if elements is null.
			foreach (Element elem in elements)
			{
				sb.Append("\n");
				sb.Append(elem.ToString());
			}

			return string.Format("[Faq] questionTx:{0}\n[Faq] elements:\n{1}", questionTx, sb);
		}
	}
	public class GetFAQContentError : EndpointError
	{
		/// <summary>
		/// Server code for a content key the caller cannot reach.
		/// </summary>
		private const int INVALID_CONTENT_KEY = 110159;

		private const string INVALID_CONTENT_KEY_MESSAGE = "One of the given content keys is not accessible.";

		private static readonly ResponseError InvalidContentKey = new ResponseError(INVALID_CONTENT_KEY,
			INVALID_CONTENT_KEY_MESSAGE);

		public GetFAQContentError(ErrorCode code) : base(code, allPossibleErrors)
		{
		}

		protected override List<ResponseError> GenerateAllPossibleResponseErrors()
		{
			return allPossibleErrors;
		}

		/// <summary>
		/// A known code maps to its fixed error. Any other code becomes an undocumented error. A
		/// null code logs and returns an empty list.
		/// </summary>
		protected override List<ResponseError> GenerateResponseErrors(ErrorCode code)
		{
			var responseErrors = new List<ResponseError>();

			if (code != null)
			{
				switch (code.m_code)
				{
					case INVALID_CONTENT_KEY:
						responseErrors.Add(InvalidContentKey);
						break;
					default:
						responseErrors.Add(ResponseError.UndocumentedError(code.m_code));
						break;
				}
			}
			else
			{
				Debug.LogError("ErrorCode is null.");
			}

			return responseErrors;
		}

		/// <summary>
		/// Must list every error the switch can return.
		/// </summary>
		private static List<ResponseError> allPossibleErrors = new List<ResponseError>
		{
			InvalidContentKey
		};
	}
}
