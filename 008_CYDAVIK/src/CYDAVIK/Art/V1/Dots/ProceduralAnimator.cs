using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
    /// <summary>
    /// Base of components that walk a path over time: each UpdateAnimation call moves to the point
    /// for the time passed since timeWhenAnimationStart; at the end OnAnimationEnd gets the last
    /// point.
    /// </summary>
    public abstract class ProceduralAnimator : MonoBehaviour
    {
        protected Transform m_myTransform;

        public AnimationData currentAnimationData { get; set; }

        public bool isPlaying { get; set; }

        public float timeWhenAnimationStart { get; set; }

        public void UpdateAnimation()
        {
            if (!isPlaying || currentAnimationData == null)
            {
                return;
            }
            float elapsed = Time.time - timeWhenAnimationStart;
            if (currentAnimationData.duration <= 0f || elapsed >= currentAnimationData.duration)
            {
                isPlaying = false;
                OnAnimationEnd(currentAnimationData.GetEndPosition());
                return;
            }
            SetPosition(currentAnimationData.GetPosition(elapsed / currentAnimationData.duration));
        }

        public void Interrupt()
        {
            if (isPlaying)
            {
                OnInterrupt();
            }
            isPlaying = false;
        }

        public abstract void SetPosition(Vector3 position);

        protected abstract void OnAnimationEnd(Vector3 position);

        protected virtual void OnInterrupt()
        {
        }
    }
}
