/*
 * Relays Unity's particle collision and trigger messages on this object to C# events that other
 * code can subscribe to; with no subscribers each message is dropped.
 */
using UnityEngine;

namespace CYDAVIK.PetPark.V1
{
    public class ParticleEventForwarder : MonoBehaviour
    {
        public event ParticleCollisionEvent OnParticleCollided;
        public event ParticleTriggerEvent OnParticleTriggered;

        public void OnParticleCollision(GameObject other)
        {
            if (OnParticleCollided != null)
            {
                OnParticleCollided(other);
            }
        }

        public void OnParticleTrigger()
        {
            if (OnParticleTriggered != null)
            {
                OnParticleTriggered();
            }
        }
    }
}
