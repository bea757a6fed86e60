/*
 * Caches the integer ids of the page-turn shader's properties and offers a float setter that does
 * nothing when the material is missing.
 */
using UnityEngine;

namespace CYDAVIK.BookPlayer.V1.Utils
{
	/// <summary>
	/// Ids of the page shader's properties, looked up once, and a setter that skips missing materials.
	/// </summary>
	public static class BookplayerShaderUtils
	{
		/// <summary>
		/// Each id is computed once when the class is first used, so setting a property later skips
		/// the lookup by string.
		/// </summary>
		public static readonly int m_spShowInnerShadowLeft = Shader.PropertyToID ("_ShowInnerShadowLeft");
		public static readonly int m_spShowInnerShadowRight = Shader.PropertyToID ("_ShowInnerShadowRight");
		public static readonly int m_spMaxDist = Shader.PropertyToID ("_MaxDist");
		public static readonly int m_spInvertedMaxDist = Shader.PropertyToID ("_InvertedMaxDist");
		public static readonly int m_spMinReduction = Shader.PropertyToID ("_MinReduction");
		public static readonly int m_spApplyCut = Shader.PropertyToID ("_ApplyCut");
		public static readonly int m_spFlipProgress = Shader.PropertyToID ("_FlipProgress");
		public static readonly int m_spForward = Shader.PropertyToID ("_Forward");
		public static readonly int m_spHideCompletely = Shader.PropertyToID ("_HideCompletely");
		public static readonly int m_spShowLine = Shader.PropertyToID ("_ShowLine");
		public static readonly int m_spVertex1x = Shader.PropertyToID ("_Vertex1x");
		public static readonly int m_spVertex1y = Shader.PropertyToID ("_Vertex1y");
		public static readonly int m_spVertex2x = Shader.PropertyToID ("_Vertex2x");
		public static readonly int m_spVertex2y = Shader.PropertyToID ("_Vertex2y");

		/// <summary>
		/// Takes one of the ids above; a null material is skipped without error, and through
		/// Unity's overloaded != so is a destroyed one.
		/// </summary>
		public static void SetFloat (Material p_material, int p_id, float p_value)
		{
			if (p_material != null)
			{
				p_material.SetFloat (p_id, p_value);
			}
		}
	}
}
