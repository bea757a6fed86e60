/*
 * Webview subclass that adds cookie access and pushes user-agent changes to other services.
 * CleanCookie keeps the "track" cookie across a clear: it reads it through GetCookie first and
 * writes it back through SetCookie afterwards. GetCookie parses the unescaped cookie header for a
 * domain into a dictionary. It keeps that dictionary with the raw string it came from, so later
 * lookups parse again only when the header text differs.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Webview.Components
{
	public class UnityWebview : UniWebView 
	{
		/// <summary>
		/// Unescaped cookie header that m_cookies was built from; GetCookie compares the new header
		/// to it to decide whether the dictionary can be reused.
		/// </summary>
		private string m_cookiesUnparsed; 

		private Dictionary<string,string> m_cookies;
		

		public override void CleanCookie (string key = null)
		{

			//Saving cookie so it's not removed
			string cookie = this.GetCookie(UnityWebviewController.m_primaryDomain, "track");
			
			// The read above has to come first, because this clear can remove the cookie being
			// kept.
			base.CleanCookie(key);
			
			//Re-set the cookie if it was deleted
			if(cookie != null && cookie != "" && cookie != string.Empty)
			{
				this.SetCookie(UnityWebviewController.m_primaryDomain, "track", cookie, UnityWebviewController.m_primaryDomain);
			}
		}

		public void SetCookie(string url, string name, string value, string domain)
		{
			if(string.IsNullOrEmpty(url) || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(domain))
			{
				Debug.LogError("UnityWebview: Invalid argument(s) passed to SetCookie method.");
				return;
			}

			if(string.IsNullOrEmpty(value))
			{
				value = string.Empty;
			}

			// For example, name "track", value "abc" and domain "d" give "track=abc; domain=d;
			// path=/; secure"; a null value gives "track=; ...".
			UniWebViewPlugin.SetCookie(url, name + "=" + value + "; domain=" + domain + "; path=/; secure");
		}
		


		public string GetCookie(string inUrl, string key)
		{
			if(string.IsNullOrEmpty(inUrl))
			{
				return null;
			}
			
			// Cookies are fetched for the domain the controller derives from the URL, not for the
			// URL itself.
			string mainDomain = UnityWebviewController.instance.GetMainCookieDomain(inUrl);
			
			string cookiesString =  WWW.UnEscapeURL(UniWebViewPlugin.GetCookie(mainDomain));
			
			if(string.IsNullOrEmpty(cookiesString)) 
			{
				Debug.LogWarning("cookies are empty");
				return null;
			}

			if(!string.IsNullOrEmpty(m_cookiesUnparsed) && cookiesString.Equals(m_cookiesUnparsed))
			{
				if(m_cookies.ContainsKey(key))
				{
					return m_cookies[key];
				}else{
					return null;
				}
			}

			// Built anew rather than updated, so names that have left the header don't linger.
			m_cookies = new Dictionary<string, string>();
			string[] cookies = cookiesString.Split(';');

			foreach(string c in cookies)
			{
				// Splits on the first '=' only, so the value keeps any later '='; a pair with
				// no '=' is skipped.
				string[] values = c.Split(new char[] { '=' }, 2);
						
				if(values.Length < 2)
				{
					continue;
				}
						
				// Trim drops the space after each ';', so " b=2" is stored under "b"; if a name
				// repeats, the last value wins.
				m_cookies[values[0].Trim()] = values[1].Trim();
			}

			m_cookiesUnparsed = cookiesString;

			if(m_cookies.ContainsKey(key))
			{
				return m_cookies[key];
			}else{
				return null;
			}
		}

		public void InitList()
		{
			UniWebViewPlugin.InitList();
		}

		public void AddToList(string key)
		{
			UniWebViewPlugin.AddToList(key);
		}

		public override void SetUserAgent (string value)
		{
			base.SetUserAgent(value);

			WebServicesWrapper.instance.SetUserAgent(value);

			AnalyticsTranslator.instance.SetUserAgent(value);
			
			// Only this service is null-checked before being called.
			if (MarketingServicesWrapper.instance != null)
				MarketingServicesWrapper.instance.SetUserAgent(value);
		}

		public bool IsLoading()
		{
			return UniWebViewPlugin.IsLoading(gameObject.name);
		}
	}
}
