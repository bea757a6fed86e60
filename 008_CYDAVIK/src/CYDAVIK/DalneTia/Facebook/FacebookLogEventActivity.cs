/*
 * JSON shape that FacebookManager.LogEvent deserializes: the event name under "logEvent", an
 * optional "valueToSum" and free-form parameters.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.Facebook {

	public class FacebookLogEventActivity : Webview.Components.SiteToUnityCall {
		
		[JsonProperty( "logEvent" )]
		public string				m_eventName;
		[JsonProperty( "valueToSum" )]
		public float?				m_valueToSum;
		[JsonProperty( "parameters" )]
		public Dictionary<string, object>	m_parameters;
	}
}
