/*
 * Clears one layer as an undoable command by swapping its texture for a new blank one of the same
 * size. The old texture is held so UnExecute can put it back, and both directions send the layer's
 * texture and rects to the view.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class ClearLayerIC : InputCommand
	{
		public	ClearLayerIC()
		{

		}

		public	ClearLayerIC(int origLayerId)
		{
			newLayerTexture = newLayerTexture;
			this.origLayerId = origLayerId;
		}

		public int origLayerId
		{
			get; 
			set;
		}

		/// <summary>
		/// After UnExecute this texture is off the layer, and after Execute the old one is; the two
		/// attributes tag each texture for those two cases.
		/// </summary>
		[DestroyImmediateIfCommandReleaseUnExecuted]
		public Texture2D newLayerTexture 
		{
			get;
			set;
		}

		[DestroyImmediateIfCommandReleaseExecuted]
		public Texture2D oldActivelayerTexture 
		{
			get;
			set;
		}

		public override string ToString()
		{
			return string.Format("{0}", GetType().Name);
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var model = modelBase as DrawingModel;
			var doc = model.GetDrawingDocument();
			if(origLayerId == -1)
			{
				origLayerId = doc.selectedLayerId;
			}
			var layer = doc.layers.GetById(origLayerId);

			// The blank texture is made once, so a redo reuses it instead of allocating another.
			if (newLayerTexture == null)
			{
				// An all-zero textureRect means the layer uses its whole texture; otherwise the
				// whole texture size is still cleared so the textureRect offset stays inside it.
				if(layer.textureRect == new Rect(0,0,0,0))
				{
					// new Color() is (0,0,0,0), so every pixel is transparent black.
					newLayerTexture = Layer.CreateMonoColorTexture(layer.texture.width, layer.texture.height, new Color());
				}
				else
				{
					newLayerTexture = Layer.CreateMonoColorTexture(layer.texture.width, layer.texture.height, new Color());
				}

				// The name is copied so the swapped texture keeps the layer texture's name.
				newLayerTexture.name = layer.texture.name;
			}

			oldActivelayerTexture = layer.texture;
			layer.texture = newLayerTexture;

			return new List<OutputCommand> { new UpdateLayerTextureOC(origLayerId, layer.texture, layer.rect, layer.textureRect)};
		}

		protected override List<OutputCommand> UnExecute(Model modelBase)
		{
			var model = modelBase as DrawingModel;
			var doc = model.GetDrawingDocument();
			var layer = doc.layers.GetById(origLayerId);
			layer.texture = oldActivelayerTexture;

			return new List<OutputCommand> { new UpdateLayerTextureOC(origLayerId, layer.texture, layer.rect, layer.textureRect)};
		}
	}
}
