/*
 * Texture loading for the store. GetFullPath turns a relative path into a full one. Loads and
 * unloads are keyed by that full path and a UnityEngine.Object reference, and report through
 * success and failure callbacks.
 */
using UnityEngine;
using CYDAVIK.Store.Interface;
using CYDAVIK.Store.IOC.Interface;
using System;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IStoreImageService
    {
        string GetFullPath(string relativePath);
        void LoadTexture(string fullPath, UnityEngine.Object refObject, Action<Texture2D> successCallback, Action<string> failureCallback, bool markNonReadable = false);
        void UnloadTexture(string fullPath, UnityEngine.Object refObject, Action<Texture2D> successCallback, Action<string> failureCallback);
        void CleanUp();
    }
}
