/*
 * Spawns pooled explosion effects, each pairing a particle emitter, a flashing point light and a
 * randomly chosen positional sound. Initialize must run first: it creates the shared particle
 * system and pool and preloads a factory instance, whose LoadContent registers the particle system
 * and fills the sound array that CreateExplosion reads. CreateExplosion submits the emitter, light
 * and sound to the SunBurn managers and schedules KillExplosion. KillExplosion removes the emitter
 * at once, then after the sound's duration removes the light and sound and returns the instance to
 * the pool.
 */
using System;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Rendering.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using SynapseGaming.LightingSystem.Audio;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Shadows;

namespace Indiefreaks.AceOnSteroids.Entities
{
    public class ExplosionFactory : IContentHost
    {
        #region Private variables

        /// <summary>
        /// Shared by all explosions to pick which loaded sound plays.
        /// </summary>
        private static readonly Random Dice = new Random();

        /// <summary>
        /// Recycles Explosion instances; KillExplosion frees each one back here once its light and
        /// sound have been removed.
        /// </summary>
        private static PooledObjectFactory<Explosion> _explosionPool;
        private static ParticleSystem _explosionParticleSystem;
        private static SoundEffect[] _explosionSounds;

        #endregion

        #region Constructor / Finalizer

        /// <summary>
        /// Private because the only instance is the one Initialize creates to receive the content
        /// callbacks.
        /// </summary>
        private ExplosionFactory()
        { }

        #endregion

        #region Methods

        public static void Initialize()
        {
            _explosionParticleSystem = new ParticleSystem("Particles/Explosion");
            _explosionPool = new PooledObjectFactory<Explosion>();
            Application.GameState.PreLoad(new ExplosionFactory());
        }

        public static void CreateExplosion(Vector3 position, float scaleFactor)
        {
            // A pooled instance may be a reused one, so every setting it needs is assigned again
            // below.
            var explosion = _explosionPool.New();
            explosion.ParticlesPerSecond = 30;
            explosion.ParticleSystem = _explosionParticleSystem;
            explosion.TransformMode = ParticleTransformMode.World;
            // Scale is 0.2 per unit of scaleFactor, so a scaleFactor of 5 gives 1.0. The emitter
            // is then turned a quarter turn about X and moved to position.
            explosion.World = Matrix.CreateScale(0.2f * scaleFactor) * Matrix.CreateRotationX(MathHelper.PiOver2) *
                              Matrix.CreateTranslation(position);
            
            // The light stays with the instance across reuses and is only created the first time
            // this instance comes out of the pool.
            if(explosion.Light == null)
                explosion.Light = new PointLight();
            
            explosion.Light.DiffuseColor = Color.White.ToVector3(); 
            explosion.Light.Intensity = 1;
            explosion.Light.LightingType = LightingType.RealTime;
            explosion.Light.Position = position;
            // The light's reach grows with size; for example, a scaleFactor of 2 gives a radius of
            // 100.
            explosion.Light.Radius = 50*scaleFactor;
            explosion.Light.ShadowType = ShadowType.AllObjects;
            // One of the sounds loaded in LoadContent, at random. Volume divides the application
            // setting by 100.
            explosion.Sound = new AudioSource(_explosionSounds[Dice.Next(_explosionSounds.Length)])
                                  {
                                      AudioType = AudioType.Positional,
                                      Loop = false,
                                      PlayWhenLoaded = false,
                                      Radius = 1000,
                                      Volume = AceOnSteroidsApplication.Volume / 100.0f,
                                      Position = explosion.World.Translation
                                  };

            explosion.Sound.Play();
            Application.SunBurn.ObjectManager.Submit(explosion);
            Application.SunBurn.LightManager.Submit(explosion.Light);
            Application.SunBurn.AudioManager.Submit(explosion.Sound);

            // After 0.25 the emitter is taken out of the scene, while the light and sound linger.
            Timer.Create(0.25f, false, delegate(Timer tick) { KillExplosion(explosion); });

            // Intensity ramps from 0 to 1 over a duration of 0.2. The completion callback then
            // starts a second interpolator that fades it back to 0 over 0.9.
            Interpolator.Create(0f, 1f, 0.2f, delegate(Interpolator step) { explosion.Light.Intensity = step.Value; },
                                delegate(Interpolator completed)
                                    {
                                        Interpolator.Create(1f, 0f, 0.9f, delegate(Interpolator step)
                                                                              {
                                                                                  explosion.Light.Intensity =
                                                                                      step.Value;
                                                                              }, null);
                                    });
        }

        public static void KillExplosion(Explosion explosion)
        {
            Application.SunBurn.ObjectManager.Remove(explosion);

            // Waits the full duration of the chosen sound effect before removing the light and
            // sound and freeing the instance back to the pool.
            Timer.Create((float)explosion.Sound.SoundEffect.Duration.TotalSeconds, false,
                                    delegate(Timer tick)
                                        {
                                            Application.SunBurn.LightManager.Remove(explosion.Light);
                                            Application.SunBurn.AudioManager.Remove(explosion.Sound);
                                            _explosionPool.Free(explosion);
                                        });
        }

        #endregion

        #region IContentHost Members

        public void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            // Registers the particle system created in Initialize with SunBurn's particle system
            // manager.
            Application.SunBurn.GetManager<ParticleSystemManager>().SubmitParticleSystem(_explosionParticleSystem);

            // Loads "Sounds/Explosion01" to "Sounds/Explosion05".
            _explosionSounds = new SoundEffect[5];
            for (int i = 0; i < _explosionSounds.Length; i++)
                _explosionSounds[i] = manager.Load<SoundEffect>("Sounds/Explosion0" + (i + 1));
        }

        public void UnloadContent(IContentCatalogue catalogue) { }

        #endregion
    }
}
