/*
 * Rebinds a material's shader to whatever Shader.Find returns for the same name, and logs a
 * warning when nothing is found; RefreshSharedMaterials does this for every shared material on an
 * object's Renderer, and does nothing if the object has no Renderer.
 */
using UnityEngine;

namespace CYDAVIK.Bundles.V2
{
	public static class ShadersRestorer
	{
		static public Material RefreshShader (Material material) {
			Material mat = material;
			// A null material, or one with no shader, is returned unchanged.
			if (mat != null && mat.shader != null) {
				string shaderName = mat.shader.name;
				Shader refreshedShader = Shader.Find (shaderName);
				if (refreshedShader != null) {
					mat.shader = refreshedShader;
				} else {
					Debug.LogWarning ("unable to refresh shader: " + shaderName + " in material " + mat.name);
				}
			}
			return mat;
		}

		static public void RefreshSharedMaterials (GameObject gameObj) {
			var renderer = gameObj.GetComponent<Renderer>();
			if (renderer == null) {
				return;
			}
			for (int i = 0; i < renderer.sharedMaterials.Length; i++) {
				renderer.sharedMaterials[i] = RefreshShader (renderer.sharedMaterials[i]);
			}
		}
	}
}
