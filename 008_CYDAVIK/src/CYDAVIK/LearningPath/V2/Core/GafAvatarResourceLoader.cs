/*
 * Lets a GAF animator on the same GameObject load its texture resources from the learning path's
 * environment bundle. setUp installs getResource as the animator's custom resource delegate and
 * reloads the animator. getResource appends ".asset" to the requested name and asks the resource
 * manager for it, returning null when nothing is found.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.LearningPath.V2.Utils;
using GAF;
using GAF.Core;
using GAFInternal.Assets;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Core
{
    public class GafAvatarResourceLoader : MonoBehaviour, IGafAvatarResourceLoader
    {
        [Inject] private ILearningPathResourceManager _resourceManager;

        public GAFTexturesResourceInternal getResource(string _ResourceName)
        {
            Debug.Log("GafAvatarResourceLoader.getResource: " + _ResourceName);

            var result = _resourceManager.LoadEnvironmentAsset<GAFTexturesResourceInternal>(_ResourceName + ".asset");

            GAFTexturesResourceInternal texturesResource = _resourceManager.LoadEnvironmentAsset<GAFTexturesResourceInternal>(_ResourceName + ".asset");

            if (texturesResource == null)
            {
                Debug.Log("GafAvatarResourceLoader.getResource - Could not find resource in bundle".LC_RED());
            }

            Debug.Log("GafAvatarResourceLoader.setUp - Textures resource loaded from bundle".LC_GREEN());

            return texturesResource;
        }

        public void setUp()
        {
            Debug.Log("GafAvatarResourceLoader.setUp");

            GAFAnimator animator = this.GetComponent<GAFAnimator>();

            if (animator == null)
            {
                // Without a GAFAnimator there is nothing to redirect, so setup ends quietly.
                return;
            }

            animator.customGetResourceDelegate = getResource;
            animator.useCustomDelegate = true;
            // Reloading after switching delegates makes the animator fetch its textures through
            // getResource.
            animator.reload();
        }
    }
}
