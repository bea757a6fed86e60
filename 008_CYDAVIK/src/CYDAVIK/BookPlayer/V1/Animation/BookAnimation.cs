// @class BookAnimation

using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.GraphicPlayer.V1.Runtime;
using CYDAVIK.BookPlayer.V1.AssetBundle;

namespace CYDAVIK.BookPlayer.V1.Animation
{
    // @class BookAnimation
    public class BookAnimation : MonoBehaviour
    {
        #region Private Static Fields
        /// <summary>
        /// Fixed pixel offsets added to the JSON position when the animation is placed.
        /// </summary>
        const int							ADJUSTMENT_X =					1;
        const int							ADJUSTMENT_Y =					2;
        #endregion

        #region Private Fields
        /// <summary>
        /// Index into the page array; AnimationManager uses it to choose the side and the flip.
        /// </summary>
        int									m_pageIndex;
        GraphicAnimation 					m_graphicAnim;
        JsonAnimation						m_jsonAnim;
        AnimationManager 					m_animationManager;
        #endregion

        #region Public Properties
        public int PageIndex
        {
            get { return m_pageIndex; }
            set { m_pageIndex = value; }
        }

        public GraphicAnimation GraphicAnim
        {
            get { return m_graphicAnim; }
        }

        public JsonAnimation JsonAnimation
        {
            get { return m_jsonAnim; }
        }

        public AnimationManager AnimationManager
        {
            get { return m_animationManager; }
            set { m_animationManager = value; }
        }
        #endregion

        #region Public Static Methods
        // @method Create
        public static BookAnimation Create(GameObject p_pageObj, string p_bookId, JsonAnimation p_anim)
        {
            // Create base GameObject
            GameObject go = new GameObject();
            // The component is created on a new object, and its private fields are filled in
            // directly below.
            BookAnimation bookAnim = go.AddComponent<BookAnimation>();

            // GraphicAnim
            bookAnim.m_graphicAnim = GraphicManager.LoadAnimation(p_anim.animation_path, BookContentManager.instance.BookBundle);

            // JsonAnimation
            bookAnim.m_jsonAnim = p_anim;

            // Only timeline animations loop on their own. Click animations play once, and hover
            // animations are restarted by Update.
            bookAnim.m_graphicAnim.SetLoop(!bookAnim.JsonAnimation.playOnClick && !bookAnim.JsonAnimation.playOnHover);

            // Add Button and collider components
            go.AddComponent<Button>();
            go.AddComponent<BoxCollider2D>();
            go.layer = 6;

            // Create RenderTexture
            int depth = 24;
            if( BookContentManager.instance.IsLowEndDevice() )
                depth = 12;

            // The texture first takes the animation's native size; its width and height are
            // replaced further down.
            RenderTexture renderTexture = new RenderTexture((int)bookAnim.m_graphicAnim.GetSize().x, (int)bookAnim.m_graphicAnim.GetSize().y, depth);

            if( BookContentManager.instance.IsLowEndDevice() )
            {
                renderTexture.antiAliasing = 1;
                renderTexture.anisoLevel = 0;
                renderTexture.filterMode = FilterMode.Point;
                renderTexture.autoGenerateMips = false;
            }
            else
            {
                renderTexture.antiAliasing = 2;
                renderTexture.anisoLevel = 0;
                renderTexture.filterMode = FilterMode.Bilinear;
                renderTexture.autoGenerateMips = false;
            }


            // Set graphic animation to render to the texture
            bookAnim.m_graphicAnim.SetRenderToTexture(renderTexture, 
                                                      LayerMask.NameToLayer("GraphicPlayer"));

            // Adjust hierarchy
            go.transform.SetParent(p_pageObj.transform,false);
            go.name = "Animation";

            // Add a raw image component and paste in the render texture
            go.AddComponent<RawImage>().texture = renderTexture;

            // Shader.Find needs the shader to be included in the build to find it.
            go.GetComponent<RawImage>().material = new Material(Shader.Find("UI/LineCutter"));

            // Adjust Rect transform
            go.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
            go.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
            go.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
            // The anchor and pivot are at the top-left, and JSON y is measured downward, so it is
            // negated.
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(p_anim.x + ADJUSTMENT_X, -(p_anim.y + ADJUSTMENT_Y));
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(p_anim.width, p_anim.height);
            go.SetActive(false);

            // Adjust the camera used by the graphic animation so that it shows on the render texture
            Camera camera = bookAnim.m_graphicAnim.GetCamera();
            // Orthographic size is half the view height, so with the camera at (w/200, -h/200) and
            // a texture with the animation's aspect, the view spans x 0..w/100 and y 0..-h/100,
            // putting the frame's top-left at the origin.
            camera.transform.localPosition = new Vector3(bookAnim.m_graphicAnim.GetSize().x / 200, 
                                                         -bookAnim.m_graphicAnim.GetSize().y / 200, 
                                                         camera.transform.position.z);
            camera.orthographicSize = bookAnim.m_graphicAnim.GetSize().y / 200;
            // Width and height are replaced after construction, keeping the animation's aspect, with
            // the longer side no bigger than the screen or 1024, or 192 on low-end devices.
            int bestSizePossible = Mathf.Min(new[] { Screen.width,Screen.height, 1024 });

            if( BookContentManager.instance.IsLowEndDevice() )
            {
                bestSizePossible = 192;
            }

            // Example: a 800×600 animation on a 1920×1080 screen gives min 1024, scale 1.28,
            // texture 1024×768, or 192×144 on a low-end device.
            float textureScale = bestSizePossible / Mathf.Max(bookAnim.m_graphicAnim.GetSize().x, bookAnim.m_graphicAnim.GetSize().y);
            renderTexture.width = Mathf.RoundToInt(bookAnim.m_graphicAnim.GetSize().x * textureScale);
            renderTexture.height = Mathf.RoundToInt(bookAnim.m_graphicAnim.GetSize().y * textureScale);

            // Return what we have created
            return bookAnim;
        }
        #endregion

        #region Public Methods
        // @method OnClick
        public void OnClick()
        {
            // A one-shot animation left on its last frame is rewound so that a new click replays
            // it from the start.
            if ( !IsPlaying() && m_graphicAnim.GetCurrenFrame() == m_graphicAnim.GetTotalFrames() -1)
            {
                m_graphicAnim.GoToAndStop(0);
            }
            // Clicking one animation rewinds every other click or hover animation in the book.
            m_animationManager.StopAllNonDefaultAnimationsExcept(this);
            m_graphicAnim.Play();
        }

        public bool IsPlaying()
        {
            return m_graphicAnim.IsPlaying();
        }

        // @method OnStop
        public void OnStop() {
            m_graphicAnim.Stop();
        }
        #endregion

        #region Private Methods
        // @method Update
        // Restarts hover animations once they reach the last frame.
        private void Update()
        {
            // Hover animations are not set to loop, so they are rewound and replayed here once
            // they reach the last frame.
            if(m_jsonAnim.playOnHover && m_graphicAnim.GetCurrenFrame() >= m_graphicAnim.GetTotalFrames() - 1)
            {
                m_graphicAnim.GoToAndStop(0);
                m_graphicAnim.Play();
            }
        }
        #endregion
    }
}
