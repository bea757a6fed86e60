/*
 * A list button that shows a cleaned-up text label and an icon fetched over HTTP, and tells a tap
 * from a hold. Pointer down starts a half-second timer. If the timer runs out, activitySoundPlayed
 * fires with the payload's sound URL and the following click is swallowed; a shorter press lets
 * the click reach activityPressed. ClearActivity readies the instance for reuse by aborting the
 * icon request and freeing the sprite and its texture.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using BestHTTP;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using System;
using System.Collections;

namespace CYDAVIK.Pages.V1
{
	public class ActivityButtonWithImage<T> : BaseActivityButton<T>, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		public delegate void ActivitySoundPlayDelegate(string url);
		public event ActivitySoundPlayDelegate activitySoundPlayed;

		[SerializeField] protected Image m_buttonImage;
		[SerializeField] protected TextMeshProUGUI m_label;

		protected HTTPRequest m_iconRequest;
		protected bool m_iconLoaded;
		protected bool m_downloadingIcon;

		protected bool m_initialized;

		protected Coroutine m_rolloverCoroutine;

		protected const float MAX_TAP_DURATION = 0.5f;

		public override void Init(ActivityButtonInfo<T> payload)
		{
			base.Init(payload);

			if (m_label != null)
			{
				m_label.text = PrepareTextLabel(payload.m_labelText);
			}

			m_initialized = true;
		}

		protected void DownloadIconViaHTTP(string fullUrl)
		{
			Debug.Log("Download via http - " + fullUrl);

			m_downloadingIcon = true;

			if (!string.IsNullOrEmpty(fullUrl))
			{
				m_iconRequest = new HTTPRequest(new Uri(fullUrl), OnIconDownloadComplete);
				m_iconRequest.Send();
			}
		}

		protected void OnIconDownloadComplete(HTTPRequest originalRequest, HTTPResponse response)
		{
			// Unity reports a destroyed component as equal to null, so a response arriving after
			// the button is gone is ignored.
			if (this == null)
			{
				return;
			}

			m_downloadingIcon = false;

			// A failed or aborted request only clears m_downloadingIcon and leaves m_iconLoaded
			// false, so the icon can be requested again later.
			if (originalRequest.State == HTTPRequestStates.Finished)
			{
				if (response.IsSuccess)
				{
					Texture2D tempTexture = response.DataAsTexture2D;
					tempTexture = new Texture2D(tempTexture.width, tempTexture.height, TextureFormat.RGBA32, false);

					tempTexture.LoadImage(response.Data);

					if (tempTexture != null && m_buttonImage != null)
					{
						// The previous sprite and its texture are destroyed first. The new sprite
						// is pivoted at its centre at one pixel per unit, so a 128×64 image
						// becomes 128×64 units.
						RemoveSprite(m_buttonImage);

						int textureWidth = tempTexture.width;
						int textureHeight = tempTexture.height;
						
						m_buttonImage.sprite = Sprite.Create(tempTexture, new Rect(0, 0, textureWidth, textureHeight), new Vector2(0.5f, 0.5f), 1f);
						m_buttonImage.color = Color.white;

						tempTexture = null;
						response.UnloadTexture();

						m_iconLoaded = true;
						response = null;
					}
				}
			}
		}

		protected string PrepareTextLabel(string text)
		{
			//remove anything inside of a curly bracket, parenthesis, or square brackets from the button label
			string pattern = "(\\{.*?\\}|\\(.*?\\)|\\[.*?\\])";

			string modifiedString = text;

			modifiedString = Regex.Replace(modifiedString, pattern, string.Empty);

			//remove any excess white spaces after removing the text in the parenthesis
			pattern = "(\\ )+\\1";
			// Example: "Dog (noun) [x] run" becomes "Dog   run" after the first pass and "Dog run"
			// here, because this pattern matches only runs of two or more spaces. Leading and
			// trailing spaces are kept, so "(a) Dog" yields " Dog".
			modifiedString = Regex.Replace(modifiedString, pattern, " ");

			return modifiedString;
		}

		public void SetLabelSize(int size)
		{
			m_label.fontSize = size;
		}

		protected override void OnPress()
		{
			// A click is forwarded only while m_rolloverCoroutine is set. PlayRollOverAudio clears
			// it after the half-second hold, but StopRollOverAudioRoutine stops the routine
			// without clearing it, so a quick tap still passes. A click with no pointer down
			// before it is dropped.
			if (m_rolloverCoroutine == null)
			{
				return;
			}

			base.OnPress();
		}

		protected IEnumerator PlayRollOverAudio()
		{
			yield return new WaitForSeconds(MAX_TAP_DURATION);

			if (activitySoundPlayed != null)
			{
				activitySoundPlayed(m_info.m_fullSoundUrl);
			}

			m_rolloverCoroutine = null;
		}

		protected void StopRollOverAudioRoutine()
		{
			if (m_rolloverCoroutine != null)
			{
				StopCoroutine(m_rolloverCoroutine);
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			m_rolloverCoroutine = StartCoroutine(PlayRollOverAudio());
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			StopRollOverAudioRoutine();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			StopRollOverAudioRoutine();
		}

		/// <summary>
		/// Destroys the sprite and its texture, clears the sprite and makes the image transparent;
		/// does nothing when no sprite is set.
		/// </summary>
		protected void RemoveSprite(Image image)
		{
			if (image != null && image.sprite != null)
			{
				Destroy(image.sprite.texture);
				Destroy(image.sprite);
				Resources.UnloadAsset(image.material.mainTexture);
				image.sprite = null;
				image.color = Color.clear;
			}
		}

		public override void ClearActivity()
		{
			base.ClearActivity();

			m_iconLoaded = false;
			m_downloadingIcon = false;

			if (m_iconRequest != null)
			{
				m_iconRequest.Abort();
			}

			if (m_buttonImage != null)
			{
				RemoveSprite(m_buttonImage);
			}

			if (m_label != null)
			{
				m_label.text = null;
			}

			m_info = null;
		}

		protected void AbortDownloadingIcon()
		{
			if (m_iconRequest != null)
			{
				if (m_iconRequest.State == HTTPRequestStates.Initial || m_iconRequest.State == HTTPRequestStates.Processing || m_iconRequest.State == HTTPRequestStates.Queued)
				{
					m_iconRequest.Abort();
				}
			}

			m_downloadingIcon = false;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			RemoveSprite(m_buttonImage);
		}
	}
}
