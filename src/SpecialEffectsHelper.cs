using UnityEngine;

/// <summary>
/// Plays the obstacle-hit effect: a copy of the hit-effect prefab at the hit position, destroyed
/// once it has played.
/// </summary>
public class SpecialEffectsHelper : MonoBehaviour {

    public static SpecialEffectsHelper Instance;

    public ParticleSystem hitEffect;

    void Awake()
    {
        Instance = this;
    }

    public void ObstacleHit(Vector3 position)
    {
        ParticleSystem effect = Instantiate(hitEffect, position, Quaternion.identity);
        Destroy(effect.gameObject, effect.duration);
    }
}
