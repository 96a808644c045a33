/*
 * Deals damage to the player from a particle system's trigger events. Each callback counts the
 * particles now inside a trigger volume and calls TakeDamage once per particle, so three particles
 * inside means three hits in one callback.
 */
using UnityEngine;

public class AttackWithParticle : MonoBehaviour
{

    PlayerController player;
    ParticleSystem system;

    public float damage;
    public float force;

    void Start()
    {
        player = FindObjectOfType<PlayerController>();
        system = GetComponent<ParticleSystem>();
    }
    
    void OnParticleTrigger()
    {
        var outEnter = new System.Collections.Generic.List<ParticleSystem.Particle>();
        var numEnter = system.GetTriggerParticles(ParticleSystemTriggerEventType.Inside, outEnter);

        for(int i=0;i<numEnter;i++)
        {
            player.health.TakeDamage(transform, damage, force);
        }
    }
}
