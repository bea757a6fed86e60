/*
 * Input command that builds a PaintByDocument from a start payload and the assets of an activity
 * bundle, then returns the output commands that create its layers and start the activity. Execute
 * first tries to read an "offsets" JSON asset. When present, it gives each image's position keyed
 * by asset path without extension, and the document size under "OriginalSize". The level info is
 * built next from the payload's content. Then come one layer per found piece image with ids from
 * 0, a cleared full-size working layer 300, the outline layer 299 and finally StartActivityIC.
 */
using CYDAVIK.DalneTia.Activities.V1;
using Newtonsoft.Json;
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByLoadDocumentFromPayloadIC : CreateNewDrawingDocumentIC
    {
		/// <summary>
		/// Stays null until Execute finds the offsets asset; a lookup of a missing key throws
		/// KeyNotFoundException.
		/// </summary>
		public Dictionary<string, Vector2> offsets;
		Vector2 m_docSize;
		bool m_offsetsFileFound;
		int m_difficulty;
		string bundleId;

        public PaintByLoadDocumentFromPayloadIC()
        {
        }

        public PaintByLoadDocumentFromPayloadIC(StartPaintByActivityPayload<PaintByLevel> payload, int difficulty=0)
        {
            this.payload = payload;
			m_difficulty = difficulty;
			// The bundle key is read when the command is constructed, so the parameterless
			// constructor leaves bundleId unset.
			bundleId = PaintByActivityController.Find ().cidBundleKey;
        }

        public Texture2D mainTexture { get; set; }

		public StartPaintByActivityPayload<PaintByLevel> payload { get; set; }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as PaintByModel;
			var doc = new PaintByDocument();

			var offsetsFile =CYDAVIK.DalneTia.Activities.V1.ActivityBundleLoader.Instance.GetAsset<TextAsset> (bundleId, "offsets");
			// This must run before InitPaintByDocument, because CreateOneLevelInfo and GetTextures
			// read m_offsetsFileFound and offsets.
			if(offsetsFile != null)
				offsets = new Dictionary<string, Vector2>( JsonConvert.DeserializeObject<Dictionary<string, Vector2>>(offsetsFile.text) );

			if (offsets != null) {
				m_offsetsFileFound = true;
				m_docSize =  offsets ["OriginalSize"];
			}
            
			InitPaintByDocument(doc);
            model.activeDocument = doc;

            var levelInfo = doc.level;
			if (m_offsetsFileFound) {
				// With offsets, the size comes from "OriginalSize", e.g. (1024, 768) gives a 1024
				// by 768 document; otherwise it is the background texture's size.
				doc.width = (int)m_docSize.x;
				doc.height = (int)m_docSize.y;
			} else {
				doc.width = levelInfo.backgroundImage.texture.width;
				doc.height = levelInfo.backgroundImage.texture.height;
			}

            doc.palette = levelInfo.palette;
            doc.palette.ActiveColorId = 0;
            
            // Create an ic list based on our number of layers, add each to list
            var ics = new List<OutputCommand>();

			// Add 'normal' layers...
            int i = 0;
            foreach (var layerInfo in levelInfo.layersInfo)
            {
                // i only advances for non-null entries, so layer ids stay consecutive: three
                // entries with the middle one null give ids 0 and 1.
                if(layerInfo != null)
                {
					var ic = layerInfo.CreateCroppedLayer(i);
					i++;
                    ics.AddRange( ic.Invoke(model) );
                }
            }

			// Create working layers...
			Texture2D mainTexture = new Texture2D(doc.width, doc.height, TextureFormat.ARGB32 , false);
            // The texture starts cleared, so nothing shows over the piece layers until
            // ChangeLayerByColorFillingOC merges a fill into it.
            Blitter.Blit(Blitter.ClearTexture, mainTexture);//Set default color to be render over layer

            // Id 300 is the layer ChangeLayerByColorFillingOC merges fills into. It covers the
            // whole document rect rather than a cropped one.
            var scratchLayer = new AddLayerIC(mainTexture, false, 300);
			scratchLayer.customLayerRect = new Rect(0, 0, doc.width, doc.height);

			var origTextureHolder = levelInfo.outlineImage.CreateCroppedLayer(299);

			// The working layers are added after the piece layers, and StartActivityIC comes last,
			// once all layers exist.
			ics.AddRange(scratchLayer.Invoke(model));
			ics.AddRange(origTextureHolder.Invoke(model));

            ics.AddRange(new StartActivityIC().Invoke(model));

            return ics;
        }
        
        private AddLayerIC CreateCroppedLayer(LayerInfo layerInfo, int index)
		{
			// The rect places the texture at its offset: offset (10,20) on a 50 by 40 texture
			// gives rect (10,20,50,40).
			return new AddLayerIC (layerInfo.texture, false, index) {customLayerRect = new Rect (layerInfo.offset.x, layerInfo.offset.y, layerInfo.texture.width, layerInfo.texture.height)};
        }

        private void InitPaintByDocument(PaintByDocument doc)
        {
            doc.palette = new ColorInfoContainer();
            doc.layers = new LayerContainer();
            doc.InitHistory();
            // This reads m_offsetsFileFound, so Execute must have checked for the offsets asset
            // first.
            doc.level = CreateOneLevelInfo(doc, payload.m_engineInfo.m_contentInfo);
        }

        private PaintByLevelInfo CreateOneLevelInfo(PaintByDocument doc, PaintByContentInfo<PaintByLevel> level)
        {
            PaintByLevelInfo levelInfo = new PaintByLevelInfo();
            levelInfo.id = m_difficulty;
            // Everything after the first dot is dropped, so "bg.png" becomes "bg", the key for
            // both the bundle asset and the offsets entry.
            string backgroundPath = level.m_backgroundImagePath.Split('.')[0];
            string outlinePath = level.m_backgroundImageOutlinePath.Split('.')[0];

			if (m_offsetsFileFound) {
				levelInfo.backgroundImage = new LayerInfo (CYDAVIK.DalneTia.Activities.V1.ActivityBundleLoader.Instance.GetAsset<Texture2D> (bundleId, backgroundPath), offsets [backgroundPath]);
				levelInfo.outlineImage = new LayerInfo (CYDAVIK.DalneTia.Activities.V1.ActivityBundleLoader.Instance.GetAsset<Texture2D> (bundleId, outlinePath), offsets [outlinePath]);
				}
			else {
				levelInfo.backgroundImage = new LayerInfo ( CYDAVIK.DalneTia.Activities.V1.ActivityBundleLoader.Instance.GetAsset<Texture2D>(bundleId, backgroundPath));
				levelInfo.outlineImage = new LayerInfo ( CYDAVIK.DalneTia.Activities.V1.ActivityBundleLoader.Instance.GetAsset<Texture2D>(bundleId, outlinePath));
			}


            levelInfo.colorIndexesForLayer = CreateColorIndexes(level.m_paintingPieces);
            levelInfo.palette = CreatePallet(level.m_colorKeys);
            levelInfo.layers = doc.layers;
            levelInfo.layersInfo = GetTextures(level.m_paintingPieces);
            // The difficulty given to the constructor becomes the level id, and as a string it is
            // the key into m_levelInfo: difficulty 1 reads entry "1".
            levelInfo.allowIncorrect = level.m_levelInfo[levelInfo.id.ToString()].m_allowIncorrectFill;
            
            return levelInfo;
        }

        public List<int> CreateColorIndexes(PaintingPiece[] paintingPieces)
        {
            List<int> colorIndexes = new List<int>();
            foreach (var piece in paintingPieces)
            {
                // Color keys in the pieces count from 1 and the palette counts from 0, so key 3
                // maps to index 2.
                colorIndexes.Add(piece.m_colorKey - 1);
            }
            return colorIndexes;
        }

        public ColorInfoContainer CreatePallet(Dictionary<string, ColorKey> m_colorKeys)
        {
            ColorInfoContainer pallet = new ColorInfoContainer();
            foreach (var colorKey in m_colorKeys)
            {
                Color color = DecimalToColor(colorKey.Value.m_value);
                // Each color's id is the palette count before it is added, so ids run 0, 1, 2… in
                // the dictionary's enumeration order.
                pallet.Add(new ColorInfo(pallet.count, color, colorKey.Value.m_label, colorKey.Value.m_labelAudioPath));
            }
            pallet.ActiveColorId = 0;
            return pallet;
        }

        public LayerContainer CreateLayers(PaintingPiece[] m_paintingPieces)
        {
            LayerContainer layers = new LayerContainer();
            foreach (var piece in m_paintingPieces)
            {
                
                
                Texture2D tex = CYDAVIK.DalneTia.Activities.V1.ActivityBundleLoader.Instance.GetAsset<Texture2D>(bundleId, piece.m_imagePath.Split('.')[0]);
                
                // Pieces whose texture is not in the bundle are skipped, so the result can hold
                // fewer layers than there are pieces.
                if (tex != null)
                {
                    Layer layer = new Layer();
                    layer.texture = tex;
                    layers.Add(layer);
                }
            }
            return layers;
        }

        private List<LayerInfo> GetTextures(PaintingPiece[] m_paintingPieces)
        {
            List<LayerInfo> layers = new List<LayerInfo>();
            foreach (var piece in m_paintingPieces)
            {
				string path = piece.m_imagePath.Split('.')[0];
				Texture2D tex = CYDAVIK.DalneTia.Activities.V1.ActivityBundleLoader.Instance.GetAsset<Texture2D>(bundleId, path);
                // Missing textures are skipped here too, so layersInfo can be shorter than
                // m_paintingPieces.
                if (tex != null)
                {
					if (m_offsetsFileFound) {
						// When the offsets file was found, every found piece path must have an
						// entry, or the indexer throws.
						Vector2 origin = offsets [path];
						layers.Add (new LayerInfo (tex, origin));
					} else {
						layers.Add (new LayerInfo (tex));
					}
                }
            }
            return layers;
        }

        private Color DecimalToColor(int value)
        {
            // The value is read as 0xRRGGBB, and bits above the lowest 24 are ignored. For
            // example, 0x3366CC gives r 51, g 102, b 204, which is (0.2, 0.4, 0.8). The
            // three-argument Color constructor sets alpha to 1.
            float b = (value & 0xFF);
            float g = (value >> 8 & 0xFF);
            float r = (value >> 16 & 0xFF);
            return new Color(r / 255.0f, g / 255.0f, b / 255.0f);
        }
    }
}
