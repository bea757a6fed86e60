using GAFInternal.Assets;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Core
{
    /// <summary>
    /// Wrapper interface to make the GAF library Unit Testable
    /// </summary>
	public interface IGafAvatarResourceLoader
    {
        /// <summary>
        /// Get texture by resource name
        /// </summary>
        GAFTexturesResourceInternal getResource(string _ResourceName);

        /// <summary>
        /// setup the resource data
        /// </summary>
		void setUp();
    }
}
