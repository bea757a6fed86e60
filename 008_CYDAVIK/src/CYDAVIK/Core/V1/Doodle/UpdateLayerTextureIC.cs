/*
 * Swaps a layer's texture, rect and textureRect for new ones and keeps the previous three so
 * UnExecute can restore them. Both directions emit an UpdateLayerTextureOC describing the layer's
 * resulting state. The attributes on the two texture properties decide which texture is destroyed,
 * depending on whether the command ends executed or not.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Undoable: gives a layer a new texture and place (a finished stroke). Undo puts the old
	/// texture back; the texture no longer in use is destroyed when the command is released.
	/// </summary>
	public class UpdateLayerTextureIC : InputCommand
	{
		public UpdateLayerTextureIC()
		{
		}

		public UpdateLayerTextureIC(Texture2D newLayerTexture, int origLayerId, Rect rect, Rect textureRect)
		{
			this.newLayerTexture = newLayerTexture;
			this.origLayerId = origLayerId;
			this.rect = rect;
			this.textureRect = textureRect;
		}

		public int origLayerId { get; set; }

		/// <summary>
		/// Destroyed when the command is released while un-executed: either never run, or undone so
		/// the layer holds the old texture again.
		/// </summary>
		[DestroyImmediateIfCommandReleaseUnExecuted]
		public Texture2D newLayerTexture { get; set; }

		/// <summary>
		/// Filled by Execute. Destroyed when the command is released still executed, because the
		/// layer then holds newLayerTexture instead.
		/// </summary>
		[DestroyImmediateIfCommandReleaseExecuted]
		public Texture2D oldActivelayerTexture { get; set; }

		public Rect rect { get; set; }

		public Rect textureRect { get; set; }

		public Rect rectOld { get; set; }

		public Rect textureRectOld { get; set; }

		public override string ToString()
		{
			return string.Format("{0}:{1}", GetType().Name, origLayerId);
		}

		protected Layer GetLayer(Model model)
		{
			var doc = model.activeDocument as DrawingDocument;
			// When no layer has origLayerId, the active layer is used instead, so the command
			// still acts on some layer.
			var layer = doc.layers.GetById(origLayerId);
			return layer != null ? layer : doc.GetActiveLayer();
		}

		protected override List<OutputCommand> Execute(Model model)
		{
			var layer = GetLayer(model);
			// The old values must be captured before the overwrite below, because UnExecute
			// restores exactly these.
			rectOld = layer.rect;
			textureRectOld = layer.textureRect;
			oldActivelayerTexture = layer.texture;
			layer.rect = rect;
			layer.textureRect = textureRect;
			layer.texture = newLayerTexture;
			return new List<OutputCommand> { new UpdateLayerTextureOC(layer.id, layer.texture, layer.rect, layer.textureRect) };
		}

		protected override List<OutputCommand> UnExecute(Model model)
		{
			var layer = GetLayer(model);
			layer.rect = rectOld;
			layer.textureRect = textureRectOld;
			layer.texture = oldActivelayerTexture;
			return new List<OutputCommand> { new UpdateLayerTextureOC(layer.id, layer.texture, layer.rect, layer.textureRect) };
		}
	}
}
