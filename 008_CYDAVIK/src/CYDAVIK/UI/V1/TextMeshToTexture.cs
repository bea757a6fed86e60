/*
 * Stamps a name onto a certificate image. StampNameToTexture builds an off-screen orthographic
 * camera, a world-space canvas holding a TextMeshPro label, and a render texture the size of the
 * certificate, then arms the capture. OnPostRender skips the first rendered frame. On the second
 * it reads the camera output into renderGrab, alpha-blends it over the certificate pixels and
 * hands the result to the callback. It then destroys the text canvas and this GameObject, so each
 * component performs one capture.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace CYDAVIK.UI.V1
{
    [RequireComponent( typeof( Camera ) )]
    public class TextMeshToTexture : MonoBehaviour
    {
        private int m_fontSize = 9;
        private float m_lineSpacing = 1.0f;
        private TMP_FontAsset m_font;
        private RenderTexture m_renderTexture;
        private Texture2D renderGrab;
        private Texture2D m_sourceCertificate;
        private GameObject m_textHolderGo;

        private Camera renderCam;
        private bool canRun;
        private int framenumber;
        private Action<Texture2D> m_OnComplete;

        public void StampNameToTexture(Texture2D sourceCertificate, string childName,  Action<Texture2D> OnComplete,  TMP_FontAsset fontAssetOption = null)
        {
            m_sourceCertificate = sourceCertificate;
            // With a depth of 0 there is no depth buffer. Matching the certificate's size lines
            // capture pixel i up with certificate pixel i in Composite.
            m_renderTexture = new RenderTexture( sourceCertificate.width, sourceCertificate.height, 0, RenderTextureFormat.Default );
            m_renderTexture.anisoLevel = 0;
            // This places the camera at (1000,1000,1000), away from scene content; the canvas is
            // then set 5 units in front of it.
            this.gameObject.transform.position = (Vector3.one * 1000);
            renderCam = GetComponent<Camera>();
            renderCam.rect = new Rect( 0, 0, m_renderTexture.width, m_renderTexture.height );
            renderCam.orthographic = true;
            renderCam.orthographicSize = 50;
            // A lower depth than the main camera makes this camera render before it each frame.
            renderCam.depth = Camera.main.depth - 10;
            // A clear background leaves alpha 0 wherever no text is drawn, which Composite relies
            // on to keep the certificate pixel.
            renderCam.backgroundColor = Color.clear;
            m_textHolderGo = new GameObject( "textHolderGo" );
            m_textHolderGo.AddComponent<Canvas>();
            var go = new GameObject( "Nested" );
            go.transform.parent = m_textHolderGo.transform;
            var canvasGo = go.AddComponent<Canvas>();
            canvasGo.renderMode = RenderMode.WorldSpace;
            canvasGo.referencePixelsPerUnit = 1;
            canvasGo.worldCamera = renderCam;
            canvasGo.transform.GetComponent<RectTransform>().rect.Set( 0, 0, m_renderTexture.width, m_renderTexture.height );
            CanvasScaler m_scaler = m_textHolderGo.AddComponent<CanvasScaler>(); // Add a new Canvas Scaler since we're creating it from scratch
            m_scaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
            m_scaler.referenceResolution = Vector2.one * m_renderTexture.width;
            m_textHolderGo.transform.position = this.gameObject.transform.position + (Vector3.forward * 5);
            var childText = go.AddComponent<TextMeshProUGUI>();
            if( fontAssetOption == null ) {
                m_font = Resources.Load( "Assets/CYDAVIK/Core/Fonts/CYDAVIK/ABCmouseSansABCmouseSans-Regular", typeof( TMP_FontAsset ) ) as TMP_FontAsset;
            } else {
                m_font = fontAssetOption;
            }
            if( m_font != null ) {
                childText.font = m_font;
            }
            childText.alignment = TextAlignmentOptions.Top;
            childText.fontSize = m_fontSize;
            childText.color = Color.black;
            childText.lineSpacing = m_lineSpacing;
            // The three leading line breaks push the name down from the top-aligned edge of the
            // label.
            childText.text = "\n \n \n" + childName;
            renderGrab = new Texture2D( m_renderTexture.width, m_renderTexture.height, TextureFormat.ARGB32, false );
            // An already assigned target texture is kept rather than replaced.
            if( renderCam.targetTexture == null ) {
                renderCam.targetTexture = m_renderTexture;
            }
            m_OnComplete = OnComplete;
            canRun = true;
        }

        void CreateGrabTexture(Texture2D sourceTexture)
        {
            // ReadPixels copies from the active render target. It is called from OnPostRender,
            // after this camera has drawn into its target.
            renderGrab.ReadPixels( new Rect( 0, 0, m_renderTexture.width, m_renderTexture.height ), 0, 0 );
            Color32[] childPixels = renderGrab.GetPixels32();
            // Composite blends into the certificate's pixel array, and that blended array
            // overwrites the captured pixels.
            renderGrab.SetPixels32( Composite( sourceTexture.GetPixels32(), childPixels ) );
            renderGrab.Apply();
            RenderTexture.active = null;
            // The callback receives renderGrab itself; this component does not destroy that
            // texture.
            m_OnComplete( renderGrab );
            Destroy( m_textHolderGo );
            Destroy( this.gameObject );
        }
        bool CompareRGB32toColor(Color32 c1, Color c2)
        {
            return c1.r == c2.r && c1.g == c2.g && c1.b == c2.b;
        }

        Color32[] Composite(Color32[] certificate, Color32[] nameCapture)
        {
            // Both arrays come from textures of the same width and height, so their indices match
            // one to one.
            for( int i = 0; i < certificate.Length; i++ )
            {
                // Fully transparent capture pixels leave the certificate untouched. For partial
                // alpha, 128 blends 128/255, about 50%, toward the text colour, and 255 replaces
                // the pixel outright.
                if( nameCapture[i].a > 0 ) {
                    certificate[i] = Color32.Lerp( certificate[i], nameCapture[i], nameCapture[i].a / 255f );
                }
            }
            return certificate;
        }

        void OnPostRender()
        {
            if( canRun )
            {
                // Trace: framenumber starts at 0, so the first armed post-render only raises it to
                // 1. The second matches, captures once and disarms, and the counter stops at 2.
                if( framenumber == 1 )
                {
                    CreateGrabTexture( m_sourceCertificate );
                    canRun = false;
                }
                if( framenumber <= 1 )
                {
                    framenumber++;
                }
            }
        }
    }
}
