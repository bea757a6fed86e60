/*
 * Wraps the IoC container so callers can resolve an IAvatarMotionController for a GameObject under
 * a category key, which is "animator" unless another is passed.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Core
{
    public class AvatarMotionControllerResolver : IAvatarMotionControllerResolver
    {
        private readonly IContainer _container;

        private AvatarMotionControllerResolver(IContainer container)
        {
            _container = container;
        }

        public IAvatarMotionController Resolve(GameObject obj, string category = "animator")
        {
            return _container.Resolve<IAvatarMotionController>(obj, category);
        }
    }
}
