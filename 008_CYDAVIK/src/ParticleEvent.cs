/*
 * Caches the attached ParticleSystem once when enabled and plays it when ShootBurt is called.
 */
using UnityEngine;

public class ParticleEvent: MonoBehaviour
{
    private ParticleSystem _pSystem;
    
    private void OnEnable()
    {
        if (_pSystem == null)
        {
            _pSystem = GetComponent<ParticleSystem>();
        }
    }

    public void ShootBurt()
    {
        _pSystem.Play();
    }
}
