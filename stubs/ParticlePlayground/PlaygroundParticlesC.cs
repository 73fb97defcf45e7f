// Stand-in for Particle Playground's PlaygroundParticlesC: a blank particle system component.
using UnityEngine;

namespace ParticlePlayground
{
    public class PlaygroundParticlesC : MonoBehaviour
    {
    }
}
