/*
 * Carries the inputs the factory needs: skeleton and atlas text assets, a texture and the name of
 * the starting animation.
 */
using UnityEngine;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.AnimationLayer.V1.Interfaces
{
  public interface ISpineAnimatedObjectFactoryArguments
  {
    RuntimeTextAsset Skeleton { get; set; }

    RuntimeTextAsset Atlas { get; set; }

    Texture2D Texture { get; set; }

    string StartingAnimation { get; set; }
  }
}
