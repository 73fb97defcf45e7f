using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    public static class ParticleSystemExtensions
    {
        /// <summary>
        /// A particle's position is local to the system unless it simulates in world space.
        /// </summary>
        public static Vector3 GetWorldPositionFromParticlePosition(this ParticleSystem particleSystem, Vector3 particlePosition)
        {
            return particleSystem.main.simulationSpace == ParticleSystemSimulationSpace.World
                ? particlePosition
                : particleSystem.transform.TransformPoint(particlePosition);
        }

        /// <summary>
        /// Stops the first count particles where they are (all of them when count is negative) and
        /// hands the particles back to the system.
        /// </summary>
        public static void SetZeroVelocity(this ParticleSystem particleSystem, ParticleSystem.Particle[] particles, int count = -1)
        {
            var stopped = count < 0 ? particles.Length : Mathf.Min(count, particles.Length);
            for (var i = 0; i < stopped; i++)
            {
                particles[i].velocity = Vector3.zero;
            }

            particleSystem.SetParticles(particles, particles.Length);
        }

        /// <summary>
        /// Puts particle i where target i is, for as many particles as there are targets.
        /// </summary>
        public static void UpdateParticlesPosition(this ParticleSystem particleSystem, ParticleSystem.Particle[] particles, List<Transform> targets)
        {
            var local = particleSystem.main.simulationSpace != ParticleSystemSimulationSpace.World;
            for (var i = 0; i < targets.Count && i < particles.Length; i++)
            {
                var position = targets[i].position;
                particles[i].position = local ? particleSystem.transform.InverseTransformPoint(position) : position;
            }

            particleSystem.SetParticles(particles, particles.Length);
        }
    }
}
