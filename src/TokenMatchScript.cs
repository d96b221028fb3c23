/*
 * Returns a match particle effect to the board pool once its particle system is no longer alive.
 * Awake caches the ParticleSystem that Update checks every frame.
 */
using PathologicalGames;
using UnityEngine;

public class TokenMatchScript : MonoBehaviour
{

    ParticleSystem particle;

    public void Awake()
    {
        particle = gameObject.GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    public void Update()
    {
        // IsAlive(true) also counts child systems, so the effect waits for all of them to finish.
        if(!particle.IsAlive(true))
        {
            particle.Stop(true);
            PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(this.transform);
        }
    }
}
