/*
 * Parameterless callback for particle trigger events, unlike the collision delegate.
 */
namespace CYDAVIK.PetPark.V1
{
    using UnityEngine;

    public delegate void ParticleTriggerEvent();
}
