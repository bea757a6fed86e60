/*
 * Animates star particles toward a target. Particles entering the trigger fade, and once faded out
 * they die and give the target a scale punch. Exiting particles past a delay are steered at the
 * target. The target is the first collider in the system's trigger module, so that slot must be
 * set before the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[ExecuteInEditMode]
public class StarTrigger : MonoBehaviour
{
    [SerializeField] private float _transitionDelay;
    [SerializeField] private float _speed;
    
    private Transform _target;
    private ParticleSystem _pSystem;
    
    // Saved the enterParticles List for fun extra pre-allocated memory for OnParticleTrigger callback
    private List<ParticleSystem.Particle> _inside = new List<ParticleSystem.Particle>();
    
    // Saved the exitingParticles List for fun extra pre-allocated memory for OnParticleTrigger callback
    private List<ParticleSystem.Particle> _outside = new List<ParticleSystem.Particle>();
    
    private void OnEnable()
    {
        _pSystem = GetComponent<ParticleSystem>();
        _target = _pSystem.trigger.GetCollider(0).transform;
    }
    
    private void OnParticleTrigger()
    {
        int enterCount = _pSystem.GetTriggerParticles(ParticleSystemTriggerEventType.Enter, _inside);
        for (int i = 0; i < enterCount; i++)
        {
            ParticleSystem.Particle p = _inside[i];
            
            // Example: at deltaTime 0.02 the step is 40, so alpha 30 becomes -10, which is clamped
            // to 0 and kills the particle.
            int alpha = p.startColor.a - (int)(2000.0f * Time.deltaTime);            
            if (alpha < 0)
            {
                alpha = 0;
                p.remainingLifetime = 0.0f;
                // Only the tweens on the target are killed before the target is reset and
                // punched again.
                _target.DOKill();
                _target.localScale = Vector3.one;
                _target.DOPunchScale(Vector3.one * 0.25f, 0.25f);
            }

            p.startColor = new Color32 (255, 255, 255, (byte)alpha);
            _inside[i] = p;
        }

        int exitCount = _pSystem.GetTriggerParticles(ParticleSystemTriggerEventType.Exit, _outside);
        // Example: startLifetime 2 and _transitionDelay 0.5 give 1.5, so a particle is steered
        // only after it has lived more than 0.5 seconds; only the constant start lifetime is read.
        float transitionTime = _pSystem.main.startLifetime.constant - _transitionDelay;
        for (int i = 0; i < exitCount; i++)
        {
            ParticleSystem.Particle p = _outside[i];
            if (p.remainingLifetime < transitionTime)
            {
                // The particle position is added to the emitter's position, which treats it as an
                // offset from the emitter.
                Vector3 position = transform.position + p.position;
                Vector3 targetVector = _target.position - position;
                Vector3 velocity = targetVector.normalized * _speed;
                p.velocity = velocity;

                _outside[i] = p;
            }
        }

        _pSystem.SetTriggerParticles(ParticleSystemTriggerEventType.Enter, _inside);
        _pSystem.SetTriggerParticles(ParticleSystemTriggerEventType.Exit, _outside);
    }
}
