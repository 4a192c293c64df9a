/*
 * Plays every listed particle system whose name matches the given name, ignoring case.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleAnimationPlayer : MonoBehaviour
{
    public List<ParticleSystem> particleSystems;

    public void PlayParticleSystem(string systemName)
    {
        foreach (var system in particleSystems)
        {
            if (system.name.ToLower() == systemName.ToLower())
            {
                system.Play();
            }
        }
    }
}
