/*
 * Output command that paints one layer's region in a color and merges the result into layer 300.
 * Execute looks up the mask layer by id and takes the scratch texture from the Image on the
 * PaintByDrawingController. It passes both, with layer 300, to FillLayer. FillLayer draws the
 * mask's rect into the scratch texture, either as a GL quad through an alpha-mask shader or by a
 * CPU fill, chosen by Drawing.Mode. It then merges the scratch texture into layer 300 and clears
 * it for the next fill.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.DalneTia.Activities.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class ChangeLayerByColorFillingOC : OutputCommand
    {
		public ChangeLayerByColorFillingOC ()
		{
		}
		
		public ChangeLayerByColorFillingOC( int layerId, Color newColor, int tick=0 ) 
			: base( tick )
        {
			this.layerId = layerId;
            this.newColor = newColor;
		}
        
        public int layerId { get; set; }
        public Color newColor { get; set; }
        
		public override string ToString ()
		{
			return string.Format ("{0}:{1},{2}", GetType().Name, layerId, newColor);
		}

        /// <summary>
        /// Fills a layer.
        /// </summary>
        /// <param name="m_maskLayer">M_mask layer.</param>
        /// <param name="m_origLayer">M_orig layer.</param>
        /// <param name="m_drawingTexture">M_drawing texture.</param>
        /// <param name="m_primaryColor">M_primary color.</param>
        private void FillLayer(LayerView m_maskLayer, LayerView m_origLayer, Texture2D m_drawingTexture, Color m_primaryColor)
        {
            Color[] m_origPixels;
            
            // Init rect if not already init in layer
            var rect = m_maskLayer.textureRect;
            // A default Rect (all zero) means the layer never set a texture rect, so the whole
            // mask texture is read instead.
            if( rect == default(Rect) )
            {
                rect = new Rect( 0, 0, m_maskLayer.texture.width, m_maskLayer.texture.height);    
            }
            
            m_origPixels = m_maskLayer.texture.GetPixels( (int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height );
            Texture2D tex = null;
            Color32[] m_secondaryColorMap = null;
			
            int width = m_maskLayer.texture.width;
            int height = m_maskLayer.texture.height;        

            // Determine at random which way fill handle will rotate
            int decideTick = Random.Range(0,20);
            // Random.Range with ints excludes the upper bound, so decideTick is 0..19. Odd values
            // give 0 and even values give 5, e.g. 7 gives 0 and 12 gives 5, each about half the
            // time. Only the SCALING_LARGE_LAYER path uses the result.
            int tick = (decideTick % 2 == 1 ? 0 : 5);
            
            FillingTextureRotation textureRotation = (FillingTextureRotation)tick;
            
            // In any other Drawing.Mode nothing is drawn, but the merge and clear below still run.
            if( Drawing.Mode == Drawing.DrawingMode.GL )
            {
                Shader shader = Shader.Find ("CYDAVIK/AlphaMask");
                Material mat = new Material (shader);
                mat.SetTexture ("_Mask", m_maskLayer.texture);
                mat.SetTexture ("_MainTex", tex);
                mat.SetColor ("_Color", m_primaryColor);

                // The vertices are flipped to y measured from the other edge of the drawing
                // texture; see GetGLVertsFromRect.
                var glVerts = GetGLVertsFromRect( m_maskLayer.rect, m_drawingTexture.height );
                // The returned texture replaces the local reference, so the merge below uses
                // whatever DrawGLQuads gives back.
                m_drawingTexture = Drawing.DrawGLQuads( glVerts, mat, m_primaryColor, m_drawingTexture, m_maskLayer.rect, false);
                
            }
            else if( Drawing.Mode == Drawing.DrawingMode.SCALING_LARGE_LAYER )
            {
                // The mask's pixels are passed by ref, and m_secondaryColorMap starts null; the
                // fill writes into m_drawingTexture.
                TextureUtilities.FillByTexture( m_maskLayer.rect, width, height, m_primaryColor, ref m_origPixels, ref m_secondaryColorMap, 
                                               m_drawingTexture, m_maskLayer.texture.width, m_maskLayer.texture.height, textureRotation, true );

            }

            // Merge the drawing texture to the original layer.
            Layer.MergeTwoTextureByShader( m_drawingTexture, m_origLayer.texture, BlendMode.NORMAL, m_origLayer.texture );
            
            // Clearing afterwards leaves the scratch texture empty, so the next fill does not
            // merge this one a second time.
            Blitter.Blit( Blitter.ClearTexture, m_drawingTexture );//Set default color to be render over layer
            
        }
        
        /// <summary>
        /// Gets the GLV erts from rect.
        /// </summary>
        /// <returns>The GLV erts from rect.</returns>
        /// <param name="rect">Rect.</param>
        /// <param name="height">Height.</param>
        private List<Vector2> GetGLVertsFromRect( Rect rect, float height )
        {
            // The four corners go round the quad with y flipped against height: rect (10,20,30,40)
            // with height 100 gives (10,40), (40,40), (40,80), (10,80).
            return new List<Vector2>
            {
                new Vector2(rect.min.x, height - rect.max.y),
                new Vector2(rect.max.x, height - rect.max.y),
                new Vector2(rect.max.x, height - rect.min.y),
                new Vector2(rect.min.x, height - rect.min.y),
            };
        }

		protected override float Execute( View view )
		{
            var maskLayer = LayerViewSet.instance.GetLayerViewById( layerId );
		    var drawingImage = Object.FindObjectOfType<PaintByDrawingController>().GetComponent<Image>();                       
            var drawingTexture = drawingImage.mainTexture as Texture2D;
            // Layer 300 is the full-size working layer that PaintByLoadDocumentFromPayloadIC
            // creates, so every fill accumulates there.
            var origLayer = LayerViewSet.instance.GetLayerViewById( 300 );
            
			FillLayer( maskLayer, origLayer, drawingTexture, newColor );

			// Returns 0 whatever the fill did.
			return 0;
		}


    }
}
