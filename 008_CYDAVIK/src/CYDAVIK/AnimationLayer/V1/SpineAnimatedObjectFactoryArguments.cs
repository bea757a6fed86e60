using System;
using CYDAVIK.AnimationLayer.V1;
using CYDAVIK.AnimationLayer.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using Spine;
using Spine.Unity;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CYDAVIK.AnimationLayer.V1
{
    /// <summary>
    /// Holds needed arguments to create new SpineAnimatedObjects.
    /// </summary>
    public class SpineAnimatedObjectFactoryArguments : ISpineAnimatedObjectFactoryArguments
    {
        /// <summary>
        /// Gets or sets the skeleton to use when creating a SpineAnimatedObject
        /// </summary>
        public RuntimeTextAsset Skeleton { get; set; }

        /// <summary>
        /// Gets or sets the atlas to use when creating a SpineAnimatedObject
        /// </summary>
        public RuntimeTextAsset Atlas { get; set; }

        /// <summary>
        /// Gets or sets the Texture2D to use when creating a SpineAnimatedObject
        /// </summary>
        public Texture2D Texture { get; set; }

        /// <summary>
        /// Gets the starting animation to use when creating a SpineAnimatedObject
        /// </summary>
        public string StartingAnimation { get; set; }
    }
}
