/*
 * Replays the ParticleSystem on this object every m_cycle seconds for as long as the coroutine
 * runs. If there is no ParticleSystem, or m_cycle is zero or negative, Awake starts nothing.
 */
using UnityEngine;
using System.Collections;

public class ParticleCycle : MonoBehaviour
{
    [SerializeField] float m_cycle;

    private ParticleSystem m_particle;

    private void Awake()
    {
        m_particle = GetComponent<ParticleSystem>();

        if(m_particle != null && m_cycle > 0)
        {
            // A single WaitForSeconds is created and reused on every loop pass instead of
            // allocating one per cycle.
            WaitForSeconds duration = new WaitForSeconds(m_cycle);
            StartCoroutine(IntermittentCycle(duration));
        }
    }

    IEnumerator IntermittentCycle(WaitForSeconds duration)
    {
        WaitForSeconds wfs = duration;

        while (true)
        {
            m_particle.Play();
            yield return wfs;
        }
    }
}
