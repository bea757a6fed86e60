using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Keeps the mask textures of the drawing tools for the activity: the fill textures (ids from
	/// 1 in list order) and the opacity mask of the textured brush.
	/// </summary>
	public class ToolMasksController : MonoBehaviour
	{
		private static ToolMasksController m_instance;

		public TextureFillInfoContainer maskTextures { get; private set; }

		public Texture2D opacityMask { get; private set; }

		public static ToolMasksController Create()
		{
			var existing = FindObjectOfType<ToolMasksController>();
			if (existing != null)
			{
				m_instance = existing;
				return existing;
			}
			m_instance = new GameObject("ToolMasksController").AddComponent<ToolMasksController>();
			return m_instance;
		}

		/// <summary>
		/// The controller of the scene; one without masks is made when there is none.
		/// </summary>
		public static ToolMasksController Find()
		{
			if (m_instance == null)
			{
				return Create();
			}
			return m_instance;
		}

		private void Awake()
		{
			maskTextures = new TextureFillInfoContainer();
		}

		public void Initialize(List<Texture2D> masks, Texture2D icingMask)
		{
			maskTextures = new TextureFillInfoContainer();
			for (int i = 0; i < masks.Count; i++)
			{
				maskTextures.Add(new TextureFillInfo(i + 1, FillingTextureRotation.NO_ROTATION, masks[i]));
			}
			opacityMask = icingMask;
		}
	}
}
