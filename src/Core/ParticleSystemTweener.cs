/*
 * Flies the particles of a ParticleSystem to a world point by pairing each particle slot with a
 * pooled dummy Transform that DOTween moves along a path. TweenParticles snapshots the particles,
 * spawns the dummies and starts a per-frame loop. That loop rereads the particles and hands them,
 * with the dummies started so far, to the system's velocity and position helpers. Dummies start
 * one per TweenDelay; after the last start and a further TweenDuration, the loop stops, gravity is
 * restored, the system is stopped and cleared, and the dummies are despawned. Settings and
 * particle buffers live in fields, so one controller runs one tween at a time.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    public class ParticleSystemTweener : MonoBehaviour
    {
        public Transform DummyParticleContainer;
        public ParticleSystem ParticleSystem;

        public class ParticleSystemTweenSettings
        {
            /// <summary>
            /// Duration of each dummy's path; it is also the wait after the last dummy starts,
            /// before cleanup.
            /// </summary>
            public float TweenDuration;
            public DooberPathType PathType;
            public Ease EaseType;
            /// <summary>
            /// Gap between successive dummy starts. Gaps shorter than a frame make several dummies
            /// start in the same frame.
            /// </summary>
            public float TweenDelay;
            /// <summary>
            /// When false, gravity is zeroed for the whole tween and every particle's velocity is
            /// reset each frame.
            /// </summary>
            public bool ContinueParticleSimulation;
            public GameObject DummyParticlePrefab;
            public Transform ObjectPool;
        }
    }

    public class ParticleSystemTweenerController : System.IDisposable
    {
        private readonly ParticleSystemTweener tweener;

        private List<Transform> activeDummyParticles = new List<Transform>();
        private ParticleSystemTweener.ParticleSystemTweenSettings settings;
        private List<Transform> dummyParticles = new List<Transform>();
        private Future updateparticlesFuture;

        /// <summary>
        /// Fetched by name when the controller is constructed, so the "DooberPool" pool must
        /// already be registered by then.
        /// </summary>
        private readonly SpawnPool DooberPool = PoolManager.Pools["DooberPool"];
        private int numParticles;

        /// <summary>
        /// Captured in SetupGravity and written back in RestoreGravity, whether or not it was
        /// changed.
        /// </summary>
        private ParticleSystem.MinMaxCurve storedGravity;

        private ParticleSystem.Particle[] particles;

        public ParticleSystemTweenerController(ParticleSystemTweener tweener)
        {
            this.tweener = tweener;
        }

        public IEnumerator TweenParticles(Vector3 toWorldPos,
            ParticleSystemTweener.ParticleSystemTweenSettings tweenSettings)
        {
            settings = tweenSettings;
            // Setup must finish before the update loop starts, because the loop reads settings,
            // particles and the active dummies.
            Setup();
            updateparticlesFuture = CoroutinesExtension.StartAndCatch(UpdateParticles());

            // TweenDummyParticles runs until the last dummy has started, then the wait lets that
            // dummy's path finish before cleanup. Cleanup runs only if the returned enumerator is
            // driven to the end; Dispose alone stops only the update loop.
            return
                Coroutines.Coroutines
                    .ContinueWith(
                        TweenDummyParticles(toWorldPos)
                            .ContinueWith(() => new WaitForSeconds(settings.TweenDuration)),
                        () =>
                        {
                            updateparticlesFuture.SafeDispose();
                            Cleanup();
                            return Coroutines.Coroutines.Empty();
                        }
                    );
        }

        public void Dispose()
        {
            updateparticlesFuture.SafeDispose();
        }

        private IEnumerator UpdateParticles()
        {
            // The loop ends when the ParticleSystem is destroyed, because Unity objects test false
            // then, or when its future is disposed.
            while (tweener.ParticleSystem)
            {
                UpdateParticlesWithDummyParticles();
                yield return null;
            }
        }

        private void Setup()
        {
            SetupGravity();
            dummyParticles.Clear();
            activeDummyParticles.Clear();
            // Uses the system's capacity, not its live count, so every slot gets a buffer entry
            // and a dummy.
            numParticles = tweener.ParticleSystem.main.maxParticles;
            particles = new ParticleSystem.Particle[numParticles];
            tweener.ParticleSystem.GetParticles(particles);
            SpawnDummyParticles();
        }

        private void SetupGravity()
        {
            var stopParticleSimulation = !settings.ContinueParticleSimulation;
            storedGravity = tweener.ParticleSystem.main.gravityModifier;

            if (stopParticleSimulation)
            {
                var gravity = tweener.ParticleSystem.main.gravityModifier;
                // MinMaxCurve is a struct, so the copy is changed and assigned back through the
                // main module for the change to take effect.
                gravity.constant = 0;
                var main = tweener.ParticleSystem.main;
                main.gravityModifier = gravity;
            }
        }

        private void UpdateParticlesWithDummyParticles()
        {
            var stopParticleSimulation = !settings.ContinueParticleSimulation;

            // The particles are reread every frame, so the buffer matches what the system
            // currently holds before the helpers change it.
            tweener.ParticleSystem.GetParticles(particles);

            if (stopParticleSimulation)
            {
                tweener.ParticleSystem.SetZeroVelocity(particles);
            }
            else
            {
                tweener.ParticleSystem.SetZeroVelocity(particles, activeDummyParticles.Count);
            }

            tweener.ParticleSystem.UpdateParticlesPosition(particles, activeDummyParticles);
        }

        private IEnumerator TweenDummyParticles(Vector3 to)
        {
            // Starts one dummy per TweenDelay; when that is shorter than a frame several start in
            // the same frame, e.g. delay 0.005 with deltaTime 0.016 starts three per frame.
            for (var i = 0; i < numParticles;)
            {
                // The counter starts at one delay and grows by one delay per dummy. For example,
                // with delay 0.01 and deltaTime 0.025, the batch stops after two dummies, when the
                // counter reaches 0.03.
                var cumulativeDelay = settings.TweenDelay;

                do
                {
                    dummyParticles[i].transform.position =
                        tweener.ParticleSystem.GetWorldPositionFromParticlePosition(particles[i].position);

                    TweenDummyParticle(to, dummyParticles[i]);

                    activeDummyParticles.Add(dummyParticles[i]);

                    cumulativeDelay += settings.TweenDelay;

                    i++;
                } while (ShouldSpawnInThisFrame(cumulativeDelay) && i < numParticles);

                // Also waits after the final batch. With zero particles, the loop body never runs.
                yield return new WaitForSeconds(settings.TweenDelay);
            }
        }

        private bool ShouldSpawnInThisFrame(float delay)
        {
            // Compares against the last frame's duration, so the batch size follows the current
            // frame rate.
            return delay < Time.deltaTime;
        }

        private void SpawnDummyParticles()
        {
            for (var i = 0; i < numParticles; i++)
            {
                dummyParticles.Add(SpawnDummyParticle(tweener.DummyParticleContainer));
            }
        }

        private Transform SpawnDummyParticle(Transform parent)
        {
            Transform dummy = DooberPool.Spawn(
                settings.DummyParticlePrefab,
                Vector3.zero,
                Quaternion.identity);
            dummy.SetParent(parent);
            return dummy;
        }

        private void TweenDummyParticle(Vector3 to, Transform dummyParticle)
        {
            Vector3[] pathToTarget = null;

            // Bezier and ReverseBezier get curved paths from VectorUtils; any other path type
            // flies straight from the dummy's position to the target.
            switch (settings.PathType)
            {
                case DooberPathType.Bezier:
                    pathToTarget = VectorUtils.BezierCurve(dummyParticle.position, to);
                    break;
                case DooberPathType.ReverseBezier:
                    pathToTarget = VectorUtils.ReverseBezierCurve(dummyParticle.position, to);
                    break;
                default:
                    pathToTarget = new[] { dummyParticle.position, to };
                    break;
            }

            // The tween is not kept, so it runs on DOTween until it finishes, using CatmullRom
            // interpolation through the path points.
            dummyParticle.DOPath(pathToTarget, settings.TweenDuration, PathType.CatmullRom)
                .SetEase(settings.EaseType);
        }

        private void Cleanup()
        {
            // Gravity is restored first, then the live particles are removed, then the dummies go
            // back to the pool.
            RestoreGravity();
            CleanupParticleSystem();
            CleanupDummyParticles();
        }

        private void RestoreGravity()
        {
            var temp = tweener.ParticleSystem.main;
            temp.gravityModifier = storedGravity;
        }

        private void CleanupDummyParticles()
        {
            // Indexes activeDummyParticles up to numParticles, so this relies on
            // TweenDummyParticles having activated every dummy.
            for (var i = 0; i < numParticles; i++)
            {
                DooberPool.Despawn(activeDummyParticles[i]);
                // The dummy is reparented under ObjectPool after despawning, which moves it out of
                // DummyParticleContainer.
                activeDummyParticles[i].SetParent(settings.ObjectPool);
            }

            dummyParticles.Clear();
            activeDummyParticles.Clear();
        }

        private void CleanupParticleSystem()
        {
            // Stopping and then clearing removes the live particles, so none are left at their
            // tweened positions.
            tweener.ParticleSystem.Stop();
            tweener.ParticleSystem.Clear();
        }
    }
}
