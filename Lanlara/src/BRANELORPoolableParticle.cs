using UnityEngine;

public class BRANELORPoolableParticle : MonoBehaviour {

    // Restart the particle from a clean state
    void Start()
    {
        // Stop, Clear, then Play makes the effect begin fresh instead of showing leftover
        // particles.
        ParticleSystem particle = GetComponent<ParticleSystem>();
        particle.Stop();
        particle.Clear();
        particle.Play();
    }
}
