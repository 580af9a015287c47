using Indiefreaks.AceOnSteroids.Logic.Behaviors;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Logic;
using Indiefreaks.Xna.Physics.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Collision;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;

namespace Indiefreaks.AceOnSteroids.Entities
{
    /// <summary>
    /// The player's or the enemy's ship: held to the Y = 0 plane and wrapped at the screen's edges.
    /// </summary>
    public class SpaceShip : SceneObject
    {
        /// <summary>
        /// The ship's radius in hit tests.
        /// </summary>
        public const float Size = 3;

        private const float RespawnDelay = 3;

        public SpaceShip(Model model) : base(model)
        {
            UpdateType = UpdateType.Dynamic;
            CollisionType = CollisionType.Script;
            CollisionMove = new ConvexHullCollisionMove(this)
                                {
                                    Entity =
                                        {
                                            LinearDamping = 0.5f,
                                            AngularDamping = 8
                                        }
                                };

            var agent = new NonPlayerAgent();
            Components.Add(agent);
            agent.Add(new PlaneConstraintBehavior());
            agent.Add(new WrappedScreenBehavior());
        }

        public bool IsDestroyed { get; private set; }

        /// <summary>
        /// Shoots a bullet from the ship's nose along its heading.
        /// </summary>
        public void Fire()
        {
            Vector3 scale, translation;
            Quaternion rotation;
            World.Decompose(out scale, out rotation, out translation);
            BulletFactory.Create(rotation, translation + World.Forward*(Size + 1), this);
        }

        /// <summary>
        /// Explodes and leaves the scene; the ship comes back where it was after a few seconds,
        /// unless the match has ended by then.
        /// </summary>
        public void Destroy()
        {
            IsDestroyed = true;
            CollisionMove.RemoveForces();
            Application.SunBurn.ObjectManager.Remove(this);
            ExplosionFactory.CreateExplosion(World.Translation, 2);

            GameState match = Application.GameState;
            Timer.Create(RespawnDelay,
                         false,
                         delegate
                             {
                                 if (Application.GameState != match)
                                 {
                                     return;
                                 }
                                 IsDestroyed = false;
                                 Application.SunBurn.ObjectManager.Submit(this);
                             });
        }
    }
}
