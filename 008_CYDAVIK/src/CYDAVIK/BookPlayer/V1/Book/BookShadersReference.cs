using UnityEngine;

namespace CYDAVIK.BookPlayer.V1.Book
{
	/// <summary>
	/// Book shaders reference.
	/// This class is a reference holder, all the shaders and materials used in the book and can be found in here.
	/// </summary>
	public class BookShadersReference : MonoBehaviour 
	{
		/// <summary>
		/// Material slots hold instances used by the pages and overlay quad. The shadow and
		/// no-shadow variants come in pairs.
		/// </summary>
		public Material m_material;                 ///< index 0 - It's the material that BookPage uses before the assets are loaded eg. the one on all the pages else than the HardCover's cover.
		public Material m_shadowMaterial;           ///< pages with shadow
		public Material m_NOshadowMaterial;         ///< pages without shadow
		public Material m_quadShadowMaterial;       ///< overlay quad with shadow
		public Material m_quadNOShadowMaterial;     ///< overlay quad without shadow
		/// <summary>
		/// Shader fields keep the shaders referenced next to the materials that use them, for pages
		/// and for the overlay quad separately.
		/// </summary>
		public Shader m_shader;                     ///< shader for pages
		public Shader m_shadowShader;               ///< SHADOW shader for pages
		public Shader m_NOshadowShader;             ///< NO SHADOW shader for pages
		public Shader m_quadShadowShader;           ///< SHADOW overlay quad (Quad)
		public Shader m_quadNOShadowShader;         ///< NO SHADOW overlay quad (Quad)
	}
}
