/*
 * Builds an animated object on a target GameObject from a set of Spine arguments.
 */
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.AnimationLayer.V1.Interfaces
{
  public interface IAnimatedObjectFactory
  {
    IAnimatedObject Create(ISpineAnimatedObjectFactoryArguments arguments, GameObject target);
  }
}
