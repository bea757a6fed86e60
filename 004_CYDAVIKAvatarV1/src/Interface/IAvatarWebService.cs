/*
 * Fetches a texture by URL and replies with success, texture and URL.
 */
using UnityEngine;

namespace CYDAVIK.Avatar.V1.Interface
{
	public interface IAvatarWebService {
		void GetTexture(string url, System.Action<bool, Texture2D, string> callback);
	}
}
