/*
 * Serializable view event that copies its page detail, url and subject into an EventLogPayload and
 * can produce a formatted copy of itself. Each instance gets a new GUID, which is left out of the
 * JSON.
 */
using Newtonsoft.Json;
using System;
namespace CYDAVIK.Analytics.V1
{
	[Serializable]
	public class ViewAnalyticsEvent : IAnalyticsEvent
	{
		[JsonProperty("area")]
		public string area;
		[JsonProperty("url")]
		public string url;
		[JsonProperty("page_detail")]
		public string pageDetail;
		[JsonProperty("content_grade_level")]
		public string contentGradeLevel;
		[JsonProperty("subject")]
		public string subject;
		[JsonProperty("force_send")]
		public bool forceSend;
		[JsonIgnore]
		public string guid
		{
			get;
			protected set;
		}
		[JsonProperty("isTempView")]
		public bool isTempView;
		public ViewAnalyticsEvent(string url, string area, string pageDetail, bool forceSend = false, string content = null, string subject = null, bool isTempView = false)
		{
			this.url = url;
			this.area = area;
			this.pageDetail = pageDetail;
			this.contentGradeLevel = content;
			this.subject = subject;
			this.forceSend = forceSend;
			this.isTempView = isTempView;
			this.guid = System.Guid.NewGuid().ToString();
		}
		/// <summary>
		/// The parameterless constructor for subclasses still assigns a guid.
		/// </summary>
		protected ViewAnalyticsEvent()
		{
			this.guid = System.Guid.NewGuid().ToString();
		}
		public virtual void UpdateEvent(EventLogPayload eventLogPayload)
		{
			// Empty page detail and subject become null. An empty url falls back to page detail,
			// so a url of "" with page detail "home" yields "home".
			eventLogPayload.m_pageDetail = (string.IsNullOrEmpty(this.pageDetail) ? null : this.pageDetail);
			eventLogPayload.m_url = (string.IsNullOrEmpty(this.url) ? this.pageDetail : this.url);
			eventLogPayload.m_subject = (string.IsNullOrEmpty(this.subject) ? null : this.subject);
		}
		/// <summary>
		/// MemberwiseClone makes a shallow copy, so the copy keeps this event's guid and other
		/// fields, while area, url and pageDetail are replaced by UtilClasses.Format results. This
		/// event is left unchanged.
		/// </summary>
		public virtual ViewAnalyticsEvent Format()
		{
			ViewAnalyticsEvent viewAnalyticsEvent = base.MemberwiseClone() as ViewAnalyticsEvent;
			viewAnalyticsEvent.area = UtilClasses.Format(this.area);
			viewAnalyticsEvent.url = UtilClasses.Format(this.url);
			viewAnalyticsEvent.pageDetail = UtilClasses.Format(this.pageDetail);
			return viewAnalyticsEvent;
		}
	}
}
