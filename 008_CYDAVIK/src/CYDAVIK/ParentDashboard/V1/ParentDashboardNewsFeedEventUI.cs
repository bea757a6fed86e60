/*
 * Binds one news feed event to a pooled row: Init sets the text and time, chooses the certificate
 * or plain layout by type, and starts an HTTP download of the certificate image or icon. The
 * download callback turns the response into a runtime sprite, destroying the sprite and texture it
 * replaces; ClearImage does the same when there is no image. The share button passes the bound
 * event to OnShareButtonClickedDelegent.
 */
using System;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Assets.V2;
using BestHTTP;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentDashboardNewsFeedEventUI : MonoBehaviour
	{
		public delegate void IconLoadedDelegate (Texture2D icon);

		/// <summary>
		/// Keys that WebServicesWrapper.GetDomainWithKey resolves to domains, not URLs themselves.
		/// </summary>
		private const string SITE_ROOT_URL = "site_root_url";
		private const string MEMBER_ROOT_URL = "member_root_url";
		private const string CERTIFICATION_TYPE = "Certificate";
		private ParentDashBoardEvents m_currentDisplayingEvent;
		
		[SerializeField] private TextMeshProUGUI m_eventName;
		[SerializeField] private Image m_icon;
		[SerializeField] private Button m_shareButton;
		[SerializeField] private TextMeshProUGUI m_timeStamp;
		[SerializeField] private Button m_printButton;
		[SerializeField] private GameObject m_certificateDecoration;
		[SerializeField] private Image m_borderColor;
		[SerializeField] private Image m_centerColor;
		[SerializeField] private Image m_certificateBackground;
		[SerializeField] private List<Sprite> m_certificateBg = new List<Sprite>();

		/// <summary>
		/// Assigned by ParentDashboardNewsFeed when it binds an event from a response.
		/// </summary>
		public Action<ParentDashBoardEvents> OnShareButtonClickedDelegent;
 
		private HTTPRequest m_iconRequest;

		public void Init(ParentDashBoardEvents newEvent)
		{
			m_currentDisplayingEvent = newEvent;
			m_eventName.text = newEvent.stringToShow;
			m_timeStamp.text = newEvent.timestamp;
			// Any type other than exactly "Certificate", including the empty-typed placeholder,
			// takes the plain layout with the print button and decoration hidden.
			if(newEvent.type != CERTIFICATION_TYPE)
			{
				m_printButton.gameObject.SetActive(false);
				m_certificateDecoration.SetActive(false);
				if (!string.IsNullOrEmpty(newEvent.icon))
				{
					LoadImage(newEvent.icon, SITE_ROOT_URL);
				}
				else
				{
					ClearImage();
				}
			}
			else
			{
				m_printButton.gameObject.SetActive(true);
				// grade must be a valid index into m_certificateBg or this throws; the switch
				// covers grades 0 to 10, and any other grade keeps the colours the row had before.
				m_certificateBackground.sprite = m_certificateBg[newEvent.grade];

				switch(newEvent.grade)
				{
					case 0:
						m_borderColor.color = new Color(1, 255.0f / 255.0f, 0, 1);
						m_centerColor.color = new Color(255.0f / 255.0f, 250.0f / 255.0f, 219.0f / 255.0f);
						break;
					case 1:
						m_borderColor.color = new Color(1, 0.7176f, 0, 1);
						m_centerColor.color = new Color(255.0f / 255.0f, 248.0f / 255.0f, 231.0f / 255.0f);
						break;
					case 2:
						m_borderColor.color = new Color(1, 0.745f, 0.6039f, 1);
						m_centerColor.color = new Color(255.0f / 255.0f, 243.0f / 255.0f, 232.0f / 255.0f);
						break;
					case 3:
						m_borderColor.color = new Color(1, 0.7058f, 0.2274f, 1);
						m_centerColor.color = new Color(255.0f / 255.0f, 242.0f / 255.0f, 215.0f / 255.0f);
						break;
					case 4:
						m_borderColor.color = new Color(0.5647f, 1, 1, 1);
						m_centerColor.color = new Color(239.0f / 255.0f, 251.0f / 255.0f, 1);
						break;
					case 5:
						m_borderColor.color = new Color(0.596f, 0.7725f, 0.988f, 1);
						m_centerColor.color = new Color(233.0f / 255.0f, 244.0f / 255.0f, 1);
						break;
					case 6:
						m_borderColor.color = new Color(0.6666f, 0.894f, 0.545f, 1);
						m_centerColor.color = new Color(241.0f / 255.0f, 250.0f / 255.0f, 236.0f / 255.0f);
						break;
					case 7:
						m_borderColor.color = new Color(1, 0.7019f, 0.5843f, 1);
						m_centerColor.color = new Color(254.0f / 255.0f, 240.0f / 255.0f, 231.0f / 255.0f);
						break;
					case 8:
						m_borderColor.color = new Color(0.988f, 0.7647f, 0.3647f, 1);
						m_centerColor.color = new Color(1f, 246.0f / 255.0f, 218.0f / 255.0f);
						break;
					case 9:
						m_borderColor.color = new Color(0.2353f, 0.9019f, 0.647f, 1);
						m_centerColor.color = new Color(241.0f / 255.0f, 249.0f / 255.0f, 244.0f / 255.0f);
						break;
					case 10:
						m_borderColor.color = new Color(0.6706f, 0.7294f, 1, 1);
						m_centerColor.color = new Color(238.0f / 255.0f, 241.0f / 255.0f, 1);
						break;
				}
				
				m_certificateDecoration.SetActive(true);
				if (!string.IsNullOrEmpty(newEvent.certificate))
				{
					// Certificate images resolve against the member root domain, icons against the
					// site root.
					LoadImage(newEvent.certificate, MEMBER_ROOT_URL);
				}
				else
				{
					ClearImage();
				}
			}
			
			// Only events with a non-empty type show the share button, so placeholder rows hide
			// it.
			if(string.IsNullOrEmpty(newEvent.type))
			{
				m_shareButton.gameObject.SetActive(false);
			}
			else
			{
				m_shareButton.gameObject.SetActive(true);
			}
		}

		public void ClearImage()
		{
			// Destroys both the sprite and its texture, as OnImageDownloadComplete creates each at
			// runtime; the clear colour hides the emptied Image.
			if (m_icon != null && m_icon.sprite != null)
			{
				Texture2D oldTexture = m_icon.sprite.texture;
				Destroy(m_icon.sprite);
				Destroy(oldTexture);
				m_icon.sprite = null;
				m_icon.color = Color.clear;
			}
		}

		public void LoadImage(string imageUrl, string api_domain)
		{
			string domain = WebServicesWrapper.instance.GetDomainWithKey(api_domain);
			StringBuilder sb = new StringBuilder(100);
			// A relative path "img/a.png" becomes "<domain>/img/a.png"; 100 is only the builder's
			// starting capacity.
			sb.Append(domain + "/");
			sb.Append(imageUrl);
			m_iconRequest = new HTTPRequest(new Uri(sb.ToString()), OnImageDownloadComplete);
			m_iconRequest.Send();
		}

		private void OnImageDownloadComplete(HTTPRequest originalRequest, HTTPResponse response)
		{
			// A null response leaves the current image as it is.
			if (response == null)
			{
				return;
			}
			Texture2D original = response.DataAsTexture2D;
			// The download is re-encoded to PNG and loaded into a new ARGB32 texture, which
			// LoadImage resizes to the decoded image; the sprite covers the whole texture, with a
			// centred pivot and 1 pixel per unit.
			Texture2D newTexture = new Texture2D(original.width, original.height, TextureFormat.ARGB32, false);
			newTexture.LoadImage(original.EncodeToPNG());
			if (newTexture != null && m_icon != null)
			{
				if (m_icon != null && m_icon.sprite != null)
				{
					Texture2D oldTexture = m_icon.sprite.texture;
					Destroy(m_icon.sprite);
					Destroy(oldTexture);
					m_icon.sprite = null;
					m_icon.color = Color.clear;
				}

				int width = newTexture.width;
				int height = newTexture.height;
				newTexture.wrapMode = TextureWrapMode.Clamp;
				m_icon.sprite = Sprite.Create(newTexture, new Rect(0f, 0f, width, height), new Vector2(.5f, .5f), 1);
				// White makes the sprite visible again after ClearImage or the swap above set the
				// colour to clear.
				m_icon.color = Color.white;
				newTexture = null;
				// Releases the texture BestHTTP built for the response, since only the copy is
				// kept.
				response.UnloadTexture();
				response = null;
			}
		}

		public void OnShareButtonClicked()
		{
			OnShareButtonClickedDelegent(m_currentDisplayingEvent);
		}
	}
}
