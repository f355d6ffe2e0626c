/*
 * When this particle system collides with an object, it collects the collision events and calls
 * Extinguish on each hit collider that has an ExtinguishableFire component.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleCollision : MonoBehaviour
{
    private ParticleSystem m_ParticleSystem;
    /// <summary>
    /// Reused for every callback, so collecting events does not allocate a new list each time.
    /// </summary>
    private List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();

    private void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    private void OnParticleCollision(GameObject other)
    {
        int numEvents = m_ParticleSystem.GetCollisionEvents(other, m_CollisionEvents);

        for (int i = 0; i < numEvents; i++)
        {
            ExtinguishableFire ef = m_CollisionEvents[i].colliderComponent.GetComponent<ExtinguishableFire>();
            if (ef != null)
            {
                ef.Extinguish();
            }
        }
    }
}
