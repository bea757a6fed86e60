/*
 * Icon-manager requests for web textures addressed by path. WebTextureRequest resolves the path
 * against the RealCdnRootUrl domain. UserArtTextureRequest changes only the URI root, to
 * UserartRootUrl. Both strip a leading slash in the constructor and return an empty IconKey. On
 * success they report the stored path and the texture to the callback; on failure they only log.
 */
using System;
using System.IO;
using CYDAVIK.LearningPath.V2.Utils;
using UnityEngine;
using UnityEngine.Networking;
using CYDAVIK.WebServices.V1;
using ServicesWrapperBase = CYDAVIK.WebServices.V1.ServicesWrapperBase;

namespace CYDAVIK.LearningPath.V2
{
    public class WebTextureRequest : IIconManagerRequest
    {
        public string IconKey { get { return string.Empty; } }
        public string IconPath { get; private set; }

        private readonly Action<string, Texture2D> m_onCompleteCallback;

        public WebTextureRequest (string path, Action<string, Texture2D> onCompleteCallback)
        {
            m_onCompleteCallback = onCompleteCallback;

            // Path.Combine returns its second argument unchanged when that argument is rooted, so
            // a leading '/' would drop the domain. Stripping it turns "/img/a.png" into
            // "img/a.png", which is then appended to the root.
            if (path.StartsWith("/"))
            {
                path = path.Substring(1);
            }

            IconPath = path;
        }

        /// <summary>
        /// The URI is rebuilt and logged on every read. Subclasses override it to change only the
        /// root domain.
        /// </summary>
        public virtual string IconUri
        {
            get
            {
                string root = WebServicesWrapper.instance.GetDomainWithKey(
                    ServicesWrapperBase.DomainKey.RealCdnRootUrl);

                string uri = Path.Combine(root, IconPath);
                Debug.Log((LogColorExtensions.LC_CYAN($"WebTextureRequest - {uri}")));

                return uri;
            }   
        }

        public void OnRequestComplete(bool success, Texture2D texture)
        {
            if (!success)
            {
                Debug.Log("WebTextureRequest.OnRequestComplete() - Fail".LC_RED());
                return;
            }

            Debug.Log("WebTextureRequest.OnRequestComplete() - Success".LC_YELLOW());
            // The callback receives IconPath without its leading slash, so callers matching
            // results by path must compare against that form.
            m_onCompleteCallback(IconPath, texture);
        }
    }

    public class UserArtTextureRequest : WebTextureRequest
    {
        public UserArtTextureRequest(string path, Action<string, Texture2D> onCompleteCallback) 
            : base(path, onCompleteCallback)
        {
            
        }

        /// <summary>
        /// Only the domain key differs from the base class; path normalization and completion
        /// handling are inherited.
        /// </summary>
        public override string IconUri
        {
            get
            {
                string root = WebServicesWrapper.instance.GetDomainWithKey(
                    ServicesWrapperBase.DomainKey.UserartRootUrl);

                string uri = Path.Combine(root, IconPath);
                Debug.Log((LogColorExtensions.LC_CYAN($"WebTextureRequest - {uri}")));

                return uri;
            }
        }
    }
}
