/*
 * Builds a Spine-animated object at runtime from the atlas text, skeleton JSON and a single
 * texture in the arguments. It attaches the result to the given GameObject, or to a new one if
 * none is given. The atlas material uses Unity's built-in "Sprites/Default" shader, and the same
 * material is later assigned to the component.
 */
using CYDAVIK.AnimationLayer.V1.Interfaces;
using Spine.Unity;
using UnityEngine;

namespace CYDAVIK.AnimationLayer.V1
{
	public class SpineAnimatedObjectFactory : IAnimatedObjectFactory
	{
		private const string SHADER_NAME = "Sprites/Default";

		public SpineAnimatedObjectFactory()
		{
		}

		public IAnimatedObject Create(ISpineAnimatedObjectFactoryArguments arguments, GameObject target)
		{
			var m = new Material(Shader.Find(SHADER_NAME));
			m.mainTexture = arguments.Texture;
			// The atlas is built over a one-element texture array, so every atlas page maps to the
			// same arguments.Texture.
			var atlas = AtlasAsset.CreateRuntimeInstance(arguments.Atlas.text, new Texture2D[] { arguments.Texture }, m, true);
			// In Spine's runtime API the last argument is the skeleton scale, so all bone
			// positions are multiplied by 0.12.
			var skelJson = SkeletonDataAsset.CreateRuntimeInstance(arguments.Skeleton.text, atlas, true, 0.12f);

			if (target == null)
			{
				target = new GameObject("Spine Object");
			}

			SpineAnimatedObject spineAnimatedObject = target.AddComponent<SpineAnimatedObject>();

			// If skeleton data could not be built, the component is still added and returned, but
			// without skeleton data and uninitialized.
			if (skelJson != null)
			{
				if (!string.IsNullOrEmpty(arguments.StartingAnimation))
				{
					spineAnimatedObject.startingAnimation = arguments.StartingAnimation;
				}

				spineAnimatedObject.skeletonDataAsset = skelJson;
				spineAnimatedObject.Initialize(false);
				spineAnimatedObject.material = m;
				// A pivot of (0.5, 0) puts the rect's anchor point at its bottom-centre, so the
				// skeleton stands on its position.
				spineAnimatedObject.rectTransform.pivot = new Vector2(0.5f, 0.0f);
			}

			return spineAnimatedObject;
		}
	}
}
