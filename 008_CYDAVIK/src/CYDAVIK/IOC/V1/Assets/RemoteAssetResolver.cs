/*
 * Downloads an image over HTTP with BestHTTP and passes either a Texture2D or null to the caller's
 * callback. ResolveImage starts a MovementEffects coroutine that sends the request and yields once
 * per step while the request is queued or processing. It then checks the result and disposes the
 * request after the callback has returned.
 */
using System;
using System.Collections.Generic;
using System.IO;

using BestHTTP;

using MovementEffects;

using UnityEngine;

using Debug = UnityEngine.Debug;

namespace CYDAVIK.IOC.V1.Assets
{
	public class RemoteAssetResolver : IRemoteAssetResolver
	{
		public RemoteAssetResolver()
		{
		}

		public void ResolveImage(string url, Action<Texture2D> callback)
		{
			Timing.RunCoroutine(ResolveImageCoroutine(url, callback));
		}

		private IEnumerator<float> ResolveImageCoroutine(string url, Action<Texture2D> callback)
		{
			var request = new HTTPRequest(new Uri(url));
			request.Send();

			while (request.State == HTTPRequestStates.Processing ||
			      request.State == HTTPRequestStates.Queued)
			{
				yield return 0f;
			}

			OnRequestComplete(request, callback);

			request.Dispose();
		}

		private void OnRequestComplete(HTTPRequest request, Action<Texture2D> callback)
		{
			if (request.State == HTTPRequestStates.Finished)
			{
				var texture2D = request.Response.DataAsTexture2D;

				// An 8-by-8 texture is accepted only if its raw pixel data is at least as long as
				// the downloaded bytes. For example, 256 raw bytes against a 1,000-byte response
				// is rejected, and the callback gets null.
				if (texture2D != null && (texture2D.width != 8 || texture2D.height != 8
				    || texture2D.GetRawTextureData().Length >= request.Response.Data.Length))
				{
					texture2D.name = Path.GetFileName(request.Uri.LocalPath);
					callback(texture2D);
				}
				else
				{
					callback(null);
					Debug.LogErrorFormat(
						"RemoteAssetResolver: Could not load image {0}. Output: {1}",
						request.Uri,
						request.Response.StatusCode);
				}
			}
			else
			{
				// Errors, aborts and timeouts also give null. The log shows the status code when a
				// response exists, and the request state otherwise.
				callback(null);
				Debug.LogErrorFormat(
					"RemoteAssetResolver: Could not load image {0}. Output: {1}",
					request.Uri,
					request.Response != null ? (object) request.Response.StatusCode : request.State);
			}
		}
	}
}
