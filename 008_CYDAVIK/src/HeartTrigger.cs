/*
 * Fades particles of the attached system as they enter its trigger, turning them white and killing
 * each one once its alpha would fall below zero.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class HeartTrigger : MonoBehaviour
{
    private ParticleSystem _pSystem;
    
    // Saved the enterParticles List for fun extra pre-allocated memory for OnParticleTrigger callback
    private List<ParticleSystem.Particle> _inside = new List<ParticleSystem.Particle>();

    private void OnEnable ()
    {
        _pSystem = GetComponent<ParticleSystem>();
    }

    private void OnParticleTrigger ()
    {
        int enterCount = _pSystem.GetTriggerParticles (ParticleSystemTriggerEventType.Enter, _inside);
        for (int i = 0; i < enterCount; i++)
        {
            ParticleSystem.Particle p = _inside[i];
            
            // Example: at deltaTime 0.016 the step is (int)10.56 = 10, so alpha 255 becomes 245;
            // the original colour is replaced by white.
            int alpha = p.startColor.a - (int)(660.0f * Time.deltaTime);            
            if (alpha < 0)
            {
                alpha = 0;
                p.remainingLifetime = 0.0f;
            }

            p.startColor = new Color32 (255, 255, 255, (byte)alpha);
            _inside[i] = p;
        }

        _pSystem.SetTriggerParticles(ParticleSystemTriggerEventType.Enter, _inside);
    }
}
