using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// The drawing surface: an Image the size of the document showing a scratch texture. Pointer
	/// input is turned into texture pixels and fed to the active tool with the primary colour;
	/// when a stroke ends, the tool's result becomes the active layer's texture through
	/// UpdateLayerTextureIC (kept in history, so it can be undone). Pointer events go to the
	/// on-screen tool first, so the drawing sees its hot spot where the finger is.
	/// </summary>
	public class DrawingController : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler,
		IMonoListener<StartActivityOC>, IMonoListener<SelectToolOC>, IMonoListener<SelectColorOC>, IMonoListener<UpdateLayerTextureOC>,
		IMonoListener<SetLevelDifficultyOC>, IMonoListener<BlockDrawingInputOC>, IMonoListener<SelectDrawingModeOC>
	{
		private static DrawingController m_instance;

		protected Texture2D m_drawingTexture;
		protected Image m_drawingImage;
		protected bool m_pointerDown;
		protected ActiveToolView m_activeToolView;
		protected Texture2D m_clonedActiveLayerTexture;

		private DrawingDocument m_document;

		public static DrawingController instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = FindObjectOfType<DrawingController>();
				}
				return m_instance;
			}
		}

		public bool isBlocked { get; set; }

		public Color primaryColor { get; set; }

		public Tool activeTool { get; set; }

		public DrawingMode drawingMode { get; set; }

		/// <summary>
		/// In the masked modes, the layer whose opaque pixels bound the drawing.
		/// </summary>
		public Layer currentMaskLayer { get; set; }

		public int width
		{
			get { return m_drawingTexture != null ? m_drawingTexture.width : 0; }
		}

		public int height
		{
			get { return m_drawingTexture != null ? m_drawingTexture.height : 0; }
		}

		private void Awake()
		{
			m_instance = this;
		}

		/// <summary>
		/// Makes the scratch texture (transparent, the document's size) and shows it in this
		/// object's Image, sized to the document.
		/// </summary>
		public void IniDrawingTexture(DrawingDocument doc)
		{
			m_document = doc;
			if (m_instance == null)
			{
				m_instance = this;
			}
			if (m_drawingTexture == null || m_drawingTexture.width != doc.width || m_drawingTexture.height != doc.height)
			{
				m_drawingTexture = Layer.CreateMonoColorTexture(doc.width, doc.height, new Color(0f, 0f, 0f, 0f));
				m_drawingTexture.name = "drawingTexture";
			}
			if (m_drawingImage == null)
			{
				m_drawingImage = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
			}
			m_drawingImage.sprite = Sprite.Create(m_drawingTexture, new Rect(0, 0, m_drawingTexture.width, m_drawingTexture.height), new Vector2(0.5f, 0.5f));
			m_drawingImage.rectTransform.sizeDelta = new Vector2(doc.width, doc.height);
		}

		public void ClearDrawingSurface()
		{
			if (m_drawingTexture != null)
			{
				m_drawingTexture.SetPixels(new Color[m_drawingTexture.width * m_drawingTexture.height]);
				m_drawingTexture.Apply();
			}
		}

		/// <summary>
		/// A screen point in pixels of the drawing texture, (0, 0) at its bottom left.
		/// </summary>
		public Vector2 ConvertScreenToTextureCoord(Vector2 screenPoint)
		{
			if (m_drawingImage == null || m_drawingTexture == null)
			{
				return screenPoint;
			}
			var rectTransform = m_drawingImage.rectTransform;
			Vector2 local;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, GetCamera(), out local);
			var r = rectTransform.rect;
			float w = r.width > 0 ? r.width : m_drawingTexture.width;
			float h = r.height > 0 ? r.height : m_drawingTexture.height;
			return new Vector2((local.x - r.x) * m_drawingTexture.width / w, (local.y - r.y) * m_drawingTexture.height / h);
		}

		public Vector2 ConvertDotPositionToScreen(Vector3 worldPosition)
		{
			return RectTransformUtility.WorldToScreenPoint(GetCamera(), worldPosition);
		}

		private Camera GetCamera()
		{
			var canvas = GetComponentInParent<Canvas>();
			return canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
		}

		/// <summary>
		/// The board move and scale that frames the points: x, y the local position, width and
		/// height the scale (1 to 2.5).
		/// </summary>
		protected void CalculateBoardScaleAndRect(Vector3[] points, out Rect scaleAndRect)
		{
			if (points == null || points.Length == 0)
			{
				scaleAndRect = new Rect(0, 0, 1, 1);
				return;
			}
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (var p in points)
			{
				minX = Mathf.Min(minX, p.x);
				minY = Mathf.Min(minY, p.y);
				maxX = Mathf.Max(maxX, p.x);
				maxY = Mathf.Max(maxY, p.y);
			}
			float boxW = Mathf.Max(1f, maxX - minX), boxH = Mathf.Max(1f, maxY - minY);
			float scale = Mathf.Clamp(Mathf.Min(Mathf.Max(1, width) / boxW, Mathf.Max(1, height) / boxH) * 0.5f, 1f, 2.5f);
			scaleAndRect = new Rect(-(minX + maxX) * 0.5f * scale, -(minY + maxY) * 0.5f * scale, scale, scale);
		}

		public virtual void OnPointerDown(PointerEventData data)
		{
			if (ActiveToolView.instance != null)
			{
				ActiveToolView.instance.OnPointerDown(data);
			}
			if (isBlocked)
			{
				return;
			}
			StartDraw(data);
		}

		public virtual void OnDrag(PointerEventData data)
		{
			if (ActiveToolView.instance != null)
			{
				ActiveToolView.instance.OnDrag(data);
			}
			if (isBlocked)
			{
				return;
			}
			DrawWhenDrag(data);
		}

		public virtual void OnPointerUp(PointerEventData data)
		{
			if (ActiveToolView.instance != null)
			{
				ActiveToolView.instance.OnPointerUp(data);
			}
			if (isBlocked)
			{
				return;
			}
			EndDraw(data);
		}

		/// <summary>
		/// A stroke given in texture pixels (the shape frame draws this way).
		/// </summary>
		public void StartDrawInTextureCoord(Vector2 pixel)
		{
			if (activeTool == null || m_document == null)
			{
				return;
			}
			PrepareTool();
			m_pointerDown = true;
			activeTool.OnDrawingBegin(pixel);
			m_drawingTexture.Apply();
		}

		public void DragDrawInTextureCoord(Vector2 pixel)
		{
			if (!m_pointerDown || activeTool == null)
			{
				return;
			}
			activeTool.OnDraw(pixel);
			m_drawingTexture.Apply();
		}

		public void EndDrawInTextureCoord(Vector2 pixel)
		{
			if (!m_pointerDown || activeTool == null)
			{
				return;
			}
			m_pointerDown = false;
			CommitStroke(activeTool.OnDrawingEnd(pixel));
		}

		private void PrepareTool()
		{
			var layer = m_document.GetActiveLayer();
			var mask = currentMaskLayer != null && drawingMode != DrawingMode.NORMAL ? currentMaskLayer.texture : null;
			activeTool.Prepare(m_drawingTexture, layer != null ? layer.texture : null, layer != null ? layer.id : -1, primaryColor, mask);
		}

		private void CommitStroke(Texture2D texture)
		{
			if (texture != null)
			{
				var rect = new Rect(0, 0, texture.width, texture.height);
				Facade.instance.Run(new UpdateLayerTextureIC(texture, activeTool.origLayerId, rect, rect));
			}
			ClearDrawingSurface();
		}

		/// <summary>
		/// Gives the tool the scratch texture, the active layer, the colour and the mask, then
		/// begins the stroke.
		/// </summary>
		protected virtual void StartDraw(PointerEventData data)
		{
			if (activeTool == null || m_document == null)
			{
				return;
			}
			PrepareTool();
			m_pointerDown = true;
			activeTool.OnDrawingBegin(ConvertScreenToTextureCoord(data.position));
			m_drawingTexture.Apply();
		}

		protected virtual void DrawWhenDrag(PointerEventData data)
		{
			if (!m_pointerDown || activeTool == null)
			{
				return;
			}
			activeTool.OnDraw(ConvertScreenToTextureCoord(data.position));
			m_drawingTexture.Apply();
		}

		protected virtual void EndDraw(PointerEventData data)
		{
			if (!m_pointerDown || activeTool == null)
			{
				return;
			}
			m_pointerDown = false;
			CommitStroke(activeTool.OnDrawingEnd(ConvertScreenToTextureCoord(data.position)));
		}

		public virtual float HandleOC(StartActivityOC command)
		{
			var doc = command.document as DrawingDocument;
			if (doc != null)
			{
				IniDrawingTexture(doc);
				primaryColor = doc.primaryColor;
			}
			if (m_activeToolView == null)
			{
				m_activeToolView = ActiveToolView.instance;
			}
			return 0f;
		}

		public virtual float HandleOC(SelectToolOC command)
		{
			activeTool = command.activeTool;
			return 0f;
		}

		public virtual float HandleOC(SelectColorOC command)
		{
			primaryColor = command.newColor;
			return 0f;
		}

		public virtual float HandleOC(UpdateLayerTextureOC command)
		{
			ClearDrawingSurface();
			return 0f;
		}

		public virtual float HandleOC(SetLevelDifficultyOC command)
		{
			ClearDrawingSurface();
			return 0f;
		}

		/// <summary>
		/// A block with a duration (while a line animates) ends by itself after it; one without lasts.
		/// </summary>
		public virtual float HandleOC(BlockDrawingInputOC command)
		{
			isBlocked = command.isBlocked;
			CancelInvoke(nameof(EndTimedBlock));
			if (command.isBlocked && command.duration > 0f)
			{
				Invoke(nameof(EndTimedBlock), command.duration);
			}
			return 0f;
		}

		private void EndTimedBlock()
		{
			isBlocked = false;
		}

		public virtual float HandleOC(SelectDrawingModeOC command)
		{
			drawingMode = command.drawingMode;
			currentMaskLayer = m_document != null && command.maskLayerId >= 0 ? m_document.layers.GetById(command.maskLayerId) : null;
			return 0f;
		}
	}
}
