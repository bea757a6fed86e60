/*
 * Puts page images from the book data onto the fixed set of page containers used by the flip
 * animation: the resting left and right pages, the pages revealed under a turn, the turning pages,
 * and the front cover contents. Spread n shows page 2n−1 on the left and 2n on the right; spread 0
 * shows only page 0 on the right. SetBookData must be called before any load. Each load requests
 * textures by name from BookContentManager and records them per page, and ClearUnusedTextures then
 * unloads the textures of pages far from the current spread.
 */
using CYDAVIK.BookPlayer.V1.AssetBundle;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayer.V1.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayer.V1.Book
{
    public class PagesLoader : MonoBehaviour
    {
        /// <summary>
        /// Resting page, the page revealed beneath a turn, and the turning page, for each side.
        /// </summary>
        public GameObject m_pageLeft;
        public GameObject m_pageLeftNew;
        public GameObject m_pageLeftAnimated;

        public GameObject m_pageRight;
        public GameObject m_pageRightNew;
        public GameObject m_pageRightAnimated;

        public GameObject m_coverContentsFront;

        private JsonBook m_bookData;
        /// <summary>
        /// Textures loaded for each page, kept so that ClearUnusedTextures can unload them.
        /// </summary>
        private Dictionary<JsonPage, PageTextures> m_textures = new Dictionary<JsonPage, PageTextures>();

        public void SetBookData(JsonBook p_bookData)
        {
            m_bookData = p_bookData;
        }

        /// <summary>
        /// Sets up turns at the two ends of the book. Flip 0 uses the first pages (cover 0, then 1
        /// and 2); any other count uses the last three pages counted from the end of Pages.
        /// </summary>
        public void LoadFowardCover(int p_flipCount, PageFlipAnimator.ePageDirection direction)
        {
            if (direction == PageFlipAnimator.ePageDirection.FOWARD)
            {
                if (p_flipCount == 0)
                {
                    LoadPageImage(m_pageRightAnimated, m_bookData.GetPageByPageNumber(0));
                    LoadPageImage(m_pageLeft, m_bookData.GetPageByPageNumber(1));
                    LoadPageImage(m_pageRight, m_bookData.GetPageByPageNumber(2));
                    // Going forward off the cover there is no page on the revealed left side yet.
                    LoadPageImage(m_pageLeftNew, null);
                }
                else
                {
                    LoadPageImage(m_pageRightAnimated, m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 2));
                    LoadPageImage(m_pageLeft, m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 1));
                    LoadPageImage(m_pageLeftNew, m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 3));
                    LoadPageImage(m_pageRight, null);
                }

            }
            else
            {
                if (p_flipCount == 0)
                {
                    LoadPageImage(m_pageLeftAnimated, m_bookData.GetPageByPageNumber(1));
                    LoadPageImage(m_pageRight, m_bookData.GetPageByPageNumber(0));
                    LoadPageImage(m_pageRightNew, m_bookData.GetPageByPageNumber(2));
                    LoadPageImage(m_pageLeft, null);
                }
                else
                {
                    LoadPageImage(m_pageLeftAnimated, m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 1));
                    LoadPageImage(m_pageRight, m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 2));
                    // Unlike the other three cases, no container is hidden here.
                    LoadPageImage(m_pageLeft, m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 3));
                }
            }

        }

        /// <summary>
        /// Shows the resting spread for a flip count. Example: flip 3 puts page 5 on the left and
        /// page 6 on the right; flip 0 shows page 0 on the right and on the cover front.
        /// </summary>
        public void LoadCurrentPagesByFlipCount(int p_flipCount)
        {
            if (p_flipCount == 0)
            {
                LoadPageImage(m_pageLeft, null);
                LoadPageImage(m_pageRight, m_bookData.GetPageByPageNumber(0));
                LoadPageImage(m_coverContentsFront, m_bookData.GetPageByPageNumber(0), true);
            }
            else
            {
                // The line-cutter shader on both resting page materials is reset before new images
                // go in.
                LineCutterShaderUtils.ResetLineCutterShader(m_pageLeft.GetComponent<RawImage>().materialForRendering, true);
                LineCutterShaderUtils.ResetLineCutterShader(m_pageRight.GetComponent<RawImage>().materialForRendering, true);

                LoadPageImage(m_pageLeft, m_bookData.GetPageByPageNumber(p_flipCount * 2 - 1));
                LoadPageImage(m_pageRight, m_bookData.GetPageByPageNumber(p_flipCount * 2));
            }

            // At flip 0 this centre is -1.
            ClearUnusedTextures(p_flipCount * 2 - 1);
        }

        /// <summary>
        /// Fills the containers used during a turn to the given flip count. Forward: the turning
        /// right page gets 2n−1 and the revealed right page 2n. Backward: the turning left page
        /// gets 2n and the revealed left page 2n−1.
        /// </summary>
        public void LoadNewPagesByFlipCount(int p_flipCount, PageFlipAnimator.ePageDirection direction)
        {
            // All four turn containers are hidden first, so leftovers from the last turn never
            // show.
            LoadPageImage(m_pageRightNew, null);
            LoadPageImage(m_pageLeftAnimated, null);
            LoadPageImage(m_pageLeftNew, null);
            LoadPageImage(m_pageRightAnimated, null);
            if (p_flipCount == 0)
            {
                if (direction == PageFlipAnimator.ePageDirection.FOWARD)
                {
                    LoadPageImage(m_pageLeft, null);
                    LoadPageImage(m_pageRight, null);
                    LoadPageImage(m_pageRightAnimated, m_bookData.GetPageByPageNumber(0));
                    LoadPageImage(m_pageLeftNew, m_bookData.GetPageByPageNumber(1));
                    LoadPageImage(m_pageRightNew, m_bookData.GetPageByPageNumber(2));
                }
                else
                {
                    LoadPageImage(m_pageRightNew, m_bookData.GetPageByPageNumber(0));
                    LoadPageImage(m_pageLeftAnimated, m_bookData.GetPageByPageNumber(1));
                    LoadPageImage(m_pageRight, m_bookData.GetPageByPageNumber(2));
                    LoadPageImage(m_pageLeft, null);
                }

            }
            else
            {
                if (direction == PageFlipAnimator.ePageDirection.FOWARD)
                {
                    LoadPageImage(m_pageRightAnimated, m_bookData.GetPageByPageNumber(p_flipCount * 2 - 1));
                    LoadPageImage(m_pageRightNew, m_bookData.GetPageByPageNumber(p_flipCount * 2));
                }
                else
                {
                    LoadPageImage(m_pageLeftAnimated, m_bookData.GetPageByPageNumber(p_flipCount * 2));
                    LoadPageImage(m_pageLeftNew, m_bookData.GetPageByPageNumber(p_flipCount * 2 - 1));
                }

            }

            ClearUnusedTextures(p_flipCount * 2 - 1);
        }

        /// <summary>
        /// A null page hides the container. Otherwise the image name is the last path segment of
        /// the URL with its last four characters removed, and the texture arrives through a
        /// callback that fills both the RawImage and the page's texture record.
        /// </summary>
        public void LoadPageImage(GameObject p_pageContainer, JsonPage p_page, bool p_frontCover = false)
        {
            if (p_page == null)
            {
                p_pageContainer.SetActive(false);
                return;
            }
            string url = p_page.ImgUrl;
            url = url.Remove(url.Length - 4);
            p_pageContainer.SetActive(true);
            #region Page Text

            PageTextures t_page = new PageTextures();

            // Any non-empty text image URL loads into the "PageTxt" child. With no text image,
            // that child is hidden, except on the front cover, which is left as is.
            if (p_page.Text_ImgUrl != string.Empty)
            {
                string url1 = p_page.Text_ImgUrl;
                url1 = url1.Remove(url1.Length - 4);
                GameObject t_pageTextContainer = p_pageContainer.transform.Find("PageTxt").gameObject;

                string[] sp1 = url1.Split('/');
                BookContentManager.instance.GetTexture(sp1[sp1.Length - 1], (Texture p_texture) =>
                {
                    if (p_texture != null)
                    {
                        // Clamp wrap mode keeps the text texture from repeating at its edges.
                        p_texture.wrapMode = TextureWrapMode.Clamp;
                        t_pageTextContainer.GetComponent<RawImage>().texture = p_texture;
                        t_page.text = p_texture;
                    }
                });
                t_pageTextContainer.SetActive(true);
            }
            else if(!p_frontCover)
            {
                p_pageContainer.transform.Find("PageTxt").gameObject.SetActive(false);
            }

            #endregion Page Text

            string[] sp = url.Split('/');
            BookContentManager.instance.GetTexture(sp[sp.Length - 1], (Texture p_texture) =>
            {
                p_pageContainer.GetComponent<RawImage>().texture = p_texture;
                t_page.image = p_texture;
            });
            // The record is stored at once; its textures are set only when the callbacks run. A
            // reload replaces the old record for the same page.
            m_textures[p_page] = t_page;
        }

        /// <summary>
        /// Bounding rectangle of every box in every highlight. Boxes (10,20,30,40) and (50,5,10,10)
        /// give Rect(10,5,50,55); no boxes leave the start values, giving
        /// Rect(1000,1000,-1000,-1000).
        /// </summary>
        private Rect GetTextRect(JsonHilight[] highlightArray)
        {
            int l, t, r, b;
            l = t = 1000;
            r = b = 0;

            foreach (JsonHilight highlight in highlightArray)
            {
                foreach (JsonBox box in highlight.Boxes)
                {
                    if (box.X < l) l = box.X;
                    if (box.Y < t) t = box.Y;

                    if (box.X + box.Width > r) r = box.X + box.Width;
                    if (box.Y + box.Height > b) b = box.Y + box.Height;
                }
            }
            return new Rect(l, t, r - l, b - t);
        }

        /// <summary>
        /// Unloads and drops the textures of pages whose index in Pages is more than 4 from
        /// currentpage, keeping the first two and last two. Example: with 20 pages and currentpage
        /// 9, indices 0, 1, 5–13, 18 and 19 stay. Keys are collected first and removed after the
        /// loop, since a dictionary cannot change while it is enumerated.
        /// </summary>
        private void ClearUnusedTextures(int currentpage)
        {
            List<JsonPage> keysToRemove = new List<JsonPage>();
            foreach (var item in m_textures)
            {
                int i = GetIndexOfPage(item.Key);
                // A page not found in Pages gets -1 and is kept.
                if (i <= 1 || i >= m_bookData.Pages.Length - 2 || Mathf.Abs(currentpage - i) <= 4)
                    continue;

                if (item.Value.image != null)
                    Resources.UnloadAsset(item.Value.image);
                if (item.Value.text != null)
                    Resources.UnloadAsset(item.Value.text);
                keysToRemove.Add(item.Key);
            }
            foreach (var key in keysToRemove)
            {
                m_textures.Remove(key);
            }
        }

        /// <summary>
        /// Linear search by reference; -1 when the page is not in Pages.
        /// </summary>
        private int GetIndexOfPage(JsonPage p_page)
        {
            for (int i = 0; i < m_bookData.Pages.Length; i++)
            {
                if (m_bookData.Pages[i] == p_page)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Detaches every texture from the page containers and forgets the records.
        /// </summary>
        private void OnDestroy()
        {
            m_pageLeft.GetComponent<RawImage>().texture = null;
            m_pageLeftAnimated.GetComponent<RawImage>().texture = null;
            m_pageLeftNew.GetComponent<RawImage>().texture = null;

            m_pageRight.GetComponent<RawImage>().texture = null;
            m_pageRightAnimated.GetComponent<RawImage>().texture = null;
            m_pageRightNew.GetComponent<RawImage>().texture = null;

            m_coverContentsFront.GetComponent<RawImage>().texture = null;
            m_textures.Clear();
        }

        /// <summary>
        /// Image and text textures of one page, filled asynchronously by LoadPageImage.
        /// </summary>
        private class PageTextures
        {
            public Texture image;
            public Texture text;
        }
    }
}
