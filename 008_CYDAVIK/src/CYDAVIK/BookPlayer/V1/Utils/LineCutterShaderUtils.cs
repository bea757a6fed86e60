using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayer.V1.Utils
{
	/// <summary>
	/// Turns the line cut of the page shader on and off. A reset parks the cut line off the page
	/// at x = -0.1, so the whole page shows.
	/// </summary>
	public static class LineCutterShaderUtils
	{
		/// <summary>
		/// Resets the material of the object's RawImage and of every RawImage below it.
		/// </summary>
		public static void ResetLineCutterShader (GameObject p_page, bool p_left)
		{
			if (p_page == null)
			{
				return;
			}
			foreach (RawImage image in p_page.GetComponentsInChildren<RawImage> (true))
			{
				ResetLineCutterShader (image.materialForRendering, p_left);
			}
		}

		/// <summary>
		/// The left page keeps the cut's ends at y 1 and 0, the right page at y 0 and 1.
		/// </summary>
		public static void ResetLineCutterShader (Material p_material, bool p_left)
		{
			if (p_material == null)
			{
				return;
			}
			p_material.SetInt (BookplayerShaderUtils.m_spApplyCut, 0);
			p_material.SetInt (BookplayerShaderUtils.m_spHideCompletely, 0);
			BookplayerShaderUtils.SetFloat (p_material, BookplayerShaderUtils.m_spShowLine, 0f);
			BookplayerShaderUtils.SetFloat (p_material, BookplayerShaderUtils.m_spVertex1x, -0.1f);
			BookplayerShaderUtils.SetFloat (p_material, BookplayerShaderUtils.m_spVertex1y, p_left ? 1f : 0f);
			BookplayerShaderUtils.SetFloat (p_material, BookplayerShaderUtils.m_spVertex2x, -0.1f);
			BookplayerShaderUtils.SetFloat (p_material, BookplayerShaderUtils.m_spVertex2y, p_left ? 0f : 1f);
		}

		public static void StartLineCutterShader (Material p_material)
		{
			if (p_material == null)
			{
				return;
			}
			p_material.SetInt (BookplayerShaderUtils.m_spApplyCut, 1);
			p_material.SetInt (BookplayerShaderUtils.m_spHideCompletely, 0);
		}
	}
}
