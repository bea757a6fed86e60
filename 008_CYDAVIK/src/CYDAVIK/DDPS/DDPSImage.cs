/*
 * Element that, once placed, fetches a PNG through WebServicesWrapper and shows it in an Image on
 * the local-path transform, adding an Image if none exists. The callback sizes the image to m_size
 * and tints it with the style's icon color, then with m_color, which overrides it when set. An
 * empty path or the SVG type starts no download.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSImage : DDPSElement
    {
        public enum ImageType
        {
            PNG,
            SVG
        }
        public Vector2 m_size;
        public ImageType m_imageType;
        public string m_imageAssetPath;

        public override void Init(Transform p_prefab)
        {
            base.Init(p_prefab);

            if (!string.IsNullOrEmpty(m_imageAssetPath))
            {
                if (m_imageType == ImageType.PNG)
                {
                    DownloadThumbImage(m_imageAssetPath, OnPNGImageDownloaded);
                }
                else if (m_imageType == ImageType.SVG)
                {
                }
            }
        }

        private void DownloadThumbImage(string imagePath, Action<bool, Sprite, LoadWebAssetRequest<Sprite>> onDownloadCallback)
        {
            var request = new LoadWebAssetRequest<Sprite>
            {
                m_url = CYDAVIK.WebServices.V1.WebServicesWrapper.instance.GetDomainWithKey(CYDAVIK.WebServices.V1.ServicesWrapperBase.DomainKey.CdnRootUrl) + imagePath,
                m_callback = onDownloadCallback
            };

            CYDAVIK.WebServices.V1.WebServicesWrapper.instance.GetAsset(request);

        }

        private void OnPNGImageDownloaded(bool isSuccess, Sprite assetLoaded, LoadWebAssetRequest<Sprite> assetLoadRequest)
        {
            if (isSuccess)
            {
                Image img;
                if (m_localPathTransform != null)
                {
                    // Reuses an existing Image, or adds one so the sprite has somewhere to go.
                    img =  m_localPathTransform.GetComponent<Image>();
                    if (img == null)
                    {
                        img = m_localPathTransform.gameObject.AddComponent<Image>();
                    }
                }
                else
                {
                    Debug.LogError("Error loading " + (m_imageAssetPath ?? "NULL IMG") + ", localPathTransform was null, this should not happen.");
                    return;
                }
                img.sprite = assetLoaded;
                // sizeDelta matches the displayed size when the anchors coincide.
                img.rectTransform.sizeDelta = m_size;
                if (m_styleDef != null)
                {
                    // When a style is present, its m_iconColor must be assigned, since value is
                    // read.
                    img.color = m_styleDef.m_iconColor.value;
                }

                if (m_color != null)
                {
                    // Runs after the style tint, so an element color replaces it.
                    img.color = m_color.value;
                }
            }
            else
            {
                // Logged for any unsuccessful download, whatever the cause.
                Debug.LogError("Image not found on server");
            }
        }
    }
}
