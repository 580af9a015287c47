/*
 * Spawns, tracks and recycles the laser bullets through static state shared by every caller.
 * Initialize must run first: it creates the pool and the active list, and hands a throwaway
 * instance to the game state so that LoadContent loads the bullet model and the laser sound.
 * Create takes a bullet from the pool, resets what a previous use left behind, places it and
 * pushes it forward, submits it to the SunBurn managers and records it in ActiveBullets. Kill
 * undoes this. The object and the light leave at once, but the sound is released and the bullet
 * returned to the pool only after one second.
 */
#region Using Directives

using System.Collections.Generic;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Physics.Entities;
using Indiefreaks.Xna.Sessions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Audio;
using SynapseGaming.LightingSystem.Collision;
using SynapseGaming.LightingSystem.Components;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Rendering;

#endregion

namespace Indiefreaks.AceOnSteroids.Entities
{
    public class BulletFactory : IContentHost
    {
        #region Fields (4)

        /// <summary>
        /// Created in Initialize. Create draws from it with New, and the delayed callback in Kill
        /// hands bullets back with Free.
        /// </summary>
        private static PooledObjectFactory<Bullet> _bulletsPool;
        /// <summary>
        /// Holds every bullet between Create and Kill. Initialize replaces it with a new list, so
        /// calling Initialize again loses track of bullets already flying.
        /// </summary>
        public static List<Bullet> ActiveBullets;
        /// <summary>
        /// Set by LoadContent and passed to each new AudioSource in Create, so content must be
        /// loaded before the first bullet is created.
        /// </summary>
        private static SoundEffect _laserSound;
        /// <summary>
        /// Public and static so other code can reach the model once LoadContent has set it.
        /// </summary>
        public static Model BulletModel;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Only Initialize builds an instance, and only so that PreLoad has a content host whose
        /// LoadContent fills the static fields.
        /// </summary>
        private BulletFactory()
        {
        }

        #endregion Constructors 

        #region Methods (2) 

        // Public Methods (1) 

        public static void Initialize()
        {
            Application.GameState.PreLoad(new BulletFactory());
            _bulletsPool = new PooledObjectFactory<Bullet>();
            ActiveBullets = new List<Bullet>();
        }

        public static Bullet Create(Quaternion rotation, Vector3 position, SpaceShip owner)
        {
            // The bullet may be one freed earlier, so every property below is set again rather
            // than assumed to hold its default.
            Bullet bullet = _bulletsPool.New();
            bullet.Owner = owner;
            bullet.UpdateType = UpdateType.Dynamic;
            bullet.CollisionType = CollisionType.Script;

            // A bullet reused from the pool drops the agent of its earlier life, so only the new
            // one acts.
            bullet.Components.Clear();
            bullet.Components.Add(SessionManager.CurrentSession.CreateNonPlayerAgent<Logic.BulletAgent>());
            // ReSharper disable EqualExpressionComparison
            if ((bullet.CollisionMove == null) || (bullet.CollisionMove.GetType() != typeof(BoxCollisionMove)))
            // ReSharper restore EqualExpressionComparison
            {
                bullet.CollisionMove = new BoxCollisionMove(bullet)
                                           {
                                               Scale = new Vector3(1, 0.5f, 2.5f),
                                               Entity =
                                                   {
                                                       AngularDamping = 0,
                                                       LinearDamping = 0
                                                   }
                                           };
            }

            // The light is built once per pooled bullet and kept across reuse.
            if (bullet.Light == null)
            {
                bullet.Light = new PointLight
                                   {
                                       Enabled = true,
                                       DiffuseColor = Color.White.ToVector3(),
                                       Intensity = 0.15f,
                                       FillLight = true,
                                       LightingType = LightingType.Dynamic,
                                       Radius = 15
                                   };
            }
            // Unlike the light, the sound source is rebuilt on every spawn. The volume setting
            // runs 0 to 100 and becomes 0 to 1 here: for example, 75 becomes 0.75.
            bullet.Sound = new AudioSource(_laserSound)
                               {
                                   AudioType = AudioType.Point,
                                   Loop = false,
                                   PlayWhenLoaded = false,
                                   Radius = 100,
                                   Volume = AceOnSteroidsApplication.Volume/100f,
                                   UpdateType = UpdateType.Dynamic
                               };

            bullet.Sound.Play();

            // The matrices multiply in the order scale, rotation, translation, so the 1 x 0.5 x
            // 2.5 stretch is applied in the bullet's own axes before it is turned and moved to
            // position.
            bullet.World = Matrix.CreateScale(1, 0.5f, 2.5f)*
                           Matrix.CreateFromQuaternion(rotation)*
                           Matrix.CreateTranslation(position);

            // Pushes with a force of (0, 0, -50). With no damping this keeps the bullet moving
            // until Kill calls RemoveForces.
            bullet.CollisionMove.ApplyObjectForce(new Vector3(0, 0, -50));
            Application.SunBurn.ObjectManager.Submit(bullet);
            Application.SunBurn.LightManager.Submit(bullet.Light);
            Application.SunBurn.AudioManager.Submit(bullet.Sound);
            ActiveBullets.Add(bullet);

            return bullet;
        }

        /// <summary>
        /// Expects a bullet that came from Create. It leaves the scene and ActiveBullets at once,
        /// but it is not returned to the pool until the timer below fires.
        /// </summary>
        public static void Kill(Bullet bullet)
        {
            bullet.CollisionMove.RemoveForces();
            Application.SunBurn.ObjectManager.Remove(bullet);
            Application.SunBurn.LightManager.Remove(bullet.Light);
            ActiveBullets.Remove(bullet);
            // One-shot one-second delay. The bullet is freed only after its sound source is
            // removed, so the pool cannot hand it out while the sound is still submitted.
            Timer.Create(1,
                         false,
                         delegate
                             {
                                 Application.SunBurn.AudioManager.Remove(bullet.Sound);
                                 _bulletsPool.Free(bullet);
                             });
        }

        public void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            BulletModel = manager.Load<Model>(@"Models/bullet");
            _laserSound = manager.Load<SoundEffect>(@"Sounds/PlayerSpaceShipLaser");
        }

        /// <summary>
        /// Nothing is released here.
        /// </summary>
        public void UnloadContent(IContentCatalogue catalogue)
        {
        }

        #endregion Methods 
    }
}
