/*
 * Removes particles of the attached system as soon as they are inside its trigger, also in edit
 * mode.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class FoodTrigger : MonoBehaviour
{
    private ParticleSystem _pSystem;

    // Saved the enterParticles List for fun extra pre-allocated memory for OnParticleTrigger callback
    private List<ParticleSystem.Particle> _inside = new List<ParticleSystem.Particle>();

    private void OnEnable()
    {
        _pSystem = GetComponent<ParticleSystem>();
    }

    private void OnParticleTrigger ()
    {
        // Inside reports each particle currently within the trigger; giving it a negative
        // remaining lifetime makes the system remove it.
        int enterCount = _pSystem.GetTriggerParticles (ParticleSystemTriggerEventType.Inside, _inside);
        for (int i = 0; i < enterCount; i++)
        {
            ParticleSystem.Particle p = _inside[i];
            p.remainingLifetime = -1f;

            // Particle is a struct, so the changed copy must be written back to the list and then
            // to the system through SetTriggerParticles.
            _inside[i] = p;
        }

        _pSystem.SetTriggerParticles(ParticleSystemTriggerEventType.Inside, _inside);
    }
    
    private float SlowDownDirection (float velocity, float reduction)
    {
        if (velocity > 0.5f)
        {
            velocity -= (reduction * Time.deltaTime);
        }
        else if (velocity < -0.5f)
        {
            velocity += (reduction * Time.deltaTime);
        }
        else
        {
            velocity = 0.0f;
        }
        
        return velocity;
    }
}
