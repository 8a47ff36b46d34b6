/*
 * Gathers every ParticleSystem under this object in Awake and stops them all. When isGravity is
 * set, Start subscribes PlayAllParticles and StopAllParticles to the player's gravity-mode events,
 * so the effects play while gravity is inverted and stop when it returns to normal. OnDestroy
 * removes the same two handlers, but skips this if the player singleton is gone or either event
 * has no handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Scripting;

public class ActivateGroundParticle : MonoBehaviour
{
    [SerializeField] private List<ParticleSystem> _particleSystems = new List<ParticleSystem>();
    public bool isGravity = false;

    private void Awake()
    {
        FindAllParticleSystems();
        // Stopping here makes the effects start silent, even if a system is set to play on awake,
        // until the gravity event plays them.
        StopAllParticles();
    }

    void Start()
    {
        if (!isGravity)
            return;

        BelveNo.Utils.Singleton<Player>.Instance.PlayerGravityModeRef.OnGravityInverse += PlayAllParticles;
        BelveNo.Utils.Singleton<Player>.Instance.PlayerGravityModeRef.OnGravityNormal += StopAllParticles;
    }

    private void OnDestroy()
    {
        if (!isGravity ||
            BelveNo.Utils.Singleton<Player>.Instance == null ||
            BelveNo.Utils.Singleton<Player>.Instance.PlayerGravityModeRef.OnGravityInverse == null ||
            BelveNo.Utils.Singleton<Player>.Instance.PlayerGravityModeRef.OnGravityNormal == null)
            return;

        BelveNo.Utils.Singleton<Player>.Instance.PlayerGravityModeRef.OnGravityInverse -= PlayAllParticles;
        BelveNo.Utils.Singleton<Player>.Instance.PlayerGravityModeRef.OnGravityNormal -= StopAllParticles;
    }
    
    private void FindAllParticleSystems()
    {
        // Clearing first keeps a repeat call from listing the same systems twice;
        // GetComponentsInChildren also returns a ParticleSystem on this object itself.
        _particleSystems.Clear();

        _particleSystems.AddRange(GetComponentsInChildren<ParticleSystem>());

    }
    
    public void PlayAllParticles()
    {
        foreach (ParticleSystem ps in _particleSystems)
        {
            // Skips any system destroyed since the list was gathered.
            if (ps != null)
                ps.Play();
        }
    }
    
    public void StopAllParticles()
    {
        foreach (ParticleSystem ps in _particleSystems)
        {
            if (ps != null)
                ps.Stop();
        }
    }
}
