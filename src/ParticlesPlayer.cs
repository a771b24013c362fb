/*
 * Wraps one particle system with a one-off burst of a given count, looping continuous play, and
 * stop.
 */
using UnityEngine;

public class ParticlesPlayer : MonoBehaviour
{

    [SerializeField]
    private ParticleSystem particles;

    public void ShowParticles(int count) {
        particles.Emit(count);
    }

    public void StartContEmission() {
        particles.loop = true;
        particles.Play();
    }

    public void StopEmission() {
        particles.Stop();
    }
}
