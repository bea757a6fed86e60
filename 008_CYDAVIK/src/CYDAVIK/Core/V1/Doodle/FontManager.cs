using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// The default font of the drawing text tools.
	/// </summary>
	public class FontManager
	{
		private static FontManager s_instance;
		private Font m_defaultFont;
		private Texture2D m_defaultFontTexture;

		public static FontManager instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new FontManager();
				}
				return s_instance;
			}
		}

		public Font GetDefaultFont()
		{
			if (m_defaultFont == null)
			{
				m_defaultFont = new Font("Arial");
			}
			return m_defaultFont;
		}

		/// <summary>
		/// The glyph texture of the named font (the default one for null); the text helper draws
		/// its own glyphs, so this is a white texture.
		/// </summary>
		public Texture2D GetDefaultFontTexture(string fontName)
		{
			if (m_defaultFontTexture == null)
			{
				m_defaultFontTexture = Layer.CreateMonoColorTexture(8, 8, Color.white);
			}
			return m_defaultFontTexture;
		}
	}
}
