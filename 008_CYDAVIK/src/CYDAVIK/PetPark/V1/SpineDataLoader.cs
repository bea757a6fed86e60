using CYDAVIK.PetPark.V1.Interfaces;
using System;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.PetPark.V1
{
    /// <summary>
    /// Spine data loader.
    /// </summary>
    public class SpineDataLoader
    {
        protected IAnimationInfo _animationInfo;
        protected IWebServicesProviderWithCancel _webService;
        /// <summary>
        /// Cleared after the first completion report, so the callback runs at most once per load.
        /// </summary>
        protected Action<bool> loadCallBack;

        public RuntimeTextAsset Atlas;
        public RuntimeTextAsset SkeletonData;
        public Texture2D Texture;

        /// <summary>
        /// Holds the paths still pending; a load completes when it empties or when any request
        /// fails.
        /// </summary>
        protected List<string> checkList;
        protected bool result;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="webService"></param>
        public SpineDataLoader(IWebServicesProviderWithCancel webService)
        {
            _webService = webService;
        }

        /// <summary>
        /// Loads the animation infomation.
        /// </summary>
        /// <param name="animationInfo"></param>
        /// <param name="callback"></param>
        public void Load(IAnimationInfo animationInfo, Action<bool> callback)
        {
            _animationInfo = animationInfo;
            loadCallBack = callback;
            // Every entry must be added before any request starts, so a response that returns
            // straight away cannot find an empty list and finish early.
            checkList = new List<string>();
            LoadCheckAdd(new Uri(_webService.GetCdnContentRootUrl + _animationInfo.Atlas).AbsolutePath);
            LoadCheckAdd(new Uri(_webService.GetCdnContentRootUrl + _animationInfo.Skeleton).AbsolutePath);
            LoadCheckAdd(new Uri(_webService.GetCdnContentRootUrl + _animationInfo.Texture).AbsolutePath);

            // Starts true and only ever turns false, so a single failed asset fails the whole
            // load.
            result = true;
            LoadSpineDataAtlas();
            LoadSpineDataSkeleton();
            LoadSpineDataTexture();
        }

        /// <summary>
        /// Adds load items of checklist to check.
        /// </summary>
        /// <param name="item"></param>
        protected void LoadCheckAdd(string item)
        {
            checkList.Add(item);
        }

        /// <summary>
        /// Loads the items of checklist by callback.
        /// </summary>
        /// <param name="success"></param>
        /// <param name="path"></param>
        protected void LoadCheck(bool success, string path)
        {
            if (!success)
                result = false;
            // Removes the first matching entry, so two info fields with the same path need two
            // responses.
            checkList.Remove(path);
            if (result)
            {
                if (checkList.Count == 0)
                    LoadComplete();
            }
            else
                LoadComplete();
        }

        /// <summary>
        /// Load complelte.
        /// </summary>
        protected void LoadComplete()
        {
            if (loadCallBack != null)
            {
                loadCallBack(result);
                loadCallBack = null;
            }
        }

        /// <summary>
        /// Loads spine data atlas.
        /// </summary>
        protected void LoadSpineDataAtlas()
        {
            // The requested path is the CDN root plus the relative name, and the checklist holds
            // that URL's path; Remove finds a match when the response path equals the list entry.
            string path = _webService.GetCdnContentRootUrl + _animationInfo.Atlas;
            _webService.GetAsset<RuntimeTextAsset>(path, LoadSpineDataAtlasReturn, false);
        }

        /// <summary>Load spine data atlas return.</summary>
        /// <param name="isSuccess"></param>s
        /// <param name="atlas"></param>
        /// <param name="path"></param>
        protected void LoadSpineDataAtlasReturn(bool isSuccess, RuntimeTextAsset atlas, string path)
        {
            Atlas = atlas;
            LoadCheck(isSuccess, path);
        }

        /// <summary>
        /// Loads the spine data skeleton.
        /// </summary>
        protected void LoadSpineDataSkeleton()
        {
            string path = _webService.GetCdnContentRootUrl + _animationInfo.Skeleton;
            _webService.GetAsset<RuntimeTextAsset>(path, LoadSpineDataSkeletonReturn, false);
        }

        /// <summary>
        /// Load spine data skeleton return.
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="skeletonData"></param>
        /// <param name="path"></param>
        protected void LoadSpineDataSkeletonReturn(bool isSuccess, RuntimeTextAsset skeletonData, string path)
        {
            SkeletonData = skeletonData;
            LoadCheck(isSuccess, path);
        }

        /// <summary>
        /// Loads the spine data texture.
        /// </summary>
        protected void LoadSpineDataTexture()
        {
            string path = _webService.GetCdnContentRootUrl + _animationInfo.Texture;
            _webService.GetAsset<Texture2D>(path, LoadSpineDataTextureReturn, false);
        }

        /// <summary>
        /// Load spine data texture return.
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="texture"></param>
        protected void LoadSpineDataTextureReturn(bool isSuccess, Texture2D texture, string path)
        {
            Texture = texture;
            string name = System.IO.Path.GetFileNameWithoutExtension(path);
            // This runs before the success check, so texture may be null when the
            // request fails.
            if (texture != null)
                texture.name = name;
            LoadCheck(isSuccess, path);
        }

        /// <summary>
        /// Cleans up.
        /// </summary>
        public void CleanUp()
        {
           // Leaves the loader unusable until Load is called with a new service; pending responses
           // would then hit a null checklist.
           _animationInfo = null;
           _webService = null;
           loadCallBack = null;
           Atlas = null;
           SkeletonData = null;
           Texture = null;
           checkList = null;
        }
    }
}
