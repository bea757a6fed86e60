/*
 * Declares texture loading and unloading for the Pet Park, with results reported through success
 * and failure callbacks rather than return values. Each call also takes a Unity object the request
 * is tied to.
 */
using System;
using UnityEngine;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for a class which handles all images within the Pet Park
    /// </summary>
    public interface IPetParkImageService
    {
        /// <summary>
        /// Takes a path relative to content, while LoadTexture below takes a full path;
        /// markNonReadable defaults to false.
        /// </summary>
        void LoadContentTexture(string relativePath,
            UnityEngine.Object refObject,
            Action<Texture2D> successCallback,
            Action<string> failureCallback,
            bool markNonReadable = false);

        void LoadTexture(string fullPath,
            UnityEngine.Object refObject,
            Action<Texture2D> successCallback,
            Action<string> failureCallback,
            bool markNonReadable = false);

        /// <summary>
        /// Mirrors the load signature but has no readable flag.
        /// </summary>
        void UnloadTexture(string fullPath,
            UnityEngine.Object refObject,
            Action<Texture2D> successCallback,
            Action<string> failureCallback);

        void CleanUp();
    }
}
