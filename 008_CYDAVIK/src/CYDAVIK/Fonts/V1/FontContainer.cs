/*
 * Prefab component listing Font and TextMeshPro font assets; FontHolder indexes these lists by
 * asset name.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

namespace CYDAVIK.Fonts.V1 {
	public class FontContainer: MonoBehaviour {
		public List<Font> m_fonts;
		public List<TMP_FontAsset> m_fontAssets;

		public List<string> m_fontNames;
		public List<string> m_fontAssetNames;
	}
}
