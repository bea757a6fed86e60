using UnityEngine;

namespace CYDAVIK.KrakenIoc.Core.V1.Interfaces
{
    /// <summary>
    /// Fills the [Inject] fields and properties of objects that the container did not build.
    /// </summary>
    public interface IInjector
    {
        void Inject(object target);

        /// <summary>
        /// Injects every component of the GameObject, and of its children when recurseChildren is
        /// set.
        /// </summary>
        void InjectGameObject(GameObject gameObject, bool recurseChildren = false);
    }
}
