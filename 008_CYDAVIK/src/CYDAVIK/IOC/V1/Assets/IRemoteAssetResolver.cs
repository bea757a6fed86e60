/*
 * Fetches a Texture2D from a URL and hands it to a callback.
 */
using System;
using UnityEngine;

namespace CYDAVIK.IOC.V1.Assets
{
    public interface IRemoteAssetResolver
    {
        void ResolveImage(string url, Action<Texture2D> callback);
    }
}
