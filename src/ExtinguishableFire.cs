using UnityEngine;

/// <summary>
/// A fire that ParticleCollision puts out when its particles hit this object.
/// </summary>
public class ExtinguishableFire : MonoBehaviour
{
    /// <summary>
    /// Stops the particle systems of this object and its children.
    /// </summary>
    public void Extinguish()
    {
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            ps.Stop();
    }
}
