/*
 * Builds asteroids from a size, a position and a drift. The size picks a scale and a mass, and the
 * asteroid gets a convex-hull physics body with that mass and drift plus an agent from the current
 * session. It is then submitted to the scene. RenderModel stays null until Initialize has had the
 * current game state preload a factory instance, which loads the model.
 */
using Indiefreaks.AceOnSteroids.Logic;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Physics.Entities;
using Indiefreaks.Xna.Sessions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Collision;
using SynapseGaming.LightingSystem.Core;

namespace Indiefreaks.AceOnSteroids.Entities
{
    /// <summary>
    /// Static holder for the asteroids' model; the instance exists only so its content can be
    /// preloaded.
    /// </summary>
    public class AsteroidFactory : IContentHost
    {
        public static Model RenderModel;

        private AsteroidFactory()
        {
        }

        public static void Initialize()
        {
            Application.GameState.PreLoad(new AsteroidFactory());
        }

        /// <summary>
        /// Puts an asteroid of the given size into the scene, drifting at the given velocity.
        /// </summary>
        public static Asteroid Create(AsteroidSize size, Vector3 position, Vector3 drift)
        {
            // Any size other than Big or Medium falls through to the small scale, and the mass
            // below is chosen the same way.
            float scale = size == AsteroidSize.Big ? Asteroid.BigScale : size == AsteroidSize.Medium ? Asteroid.MediumScale : Asteroid.SmallScale;
            float mass = size == AsteroidSize.Big ? Asteroid.BigMass : size == AsteroidSize.Medium ? Asteroid.MediumMass : Asteroid.SmallMass;

            // Scale comes before translation, so the asteroid grows about its own centre and then
            // moves to position; the collision behavior later reads this scale back as its radius
            // in hit tests.
            var asteroid = new Asteroid
                               {
                                   AsteroidSize = size,
                                   UpdateType = UpdateType.Dynamic,
                                   CollisionType = CollisionType.Script,
                                   World = Matrix.CreateScale(scale)*Matrix.CreateTranslation(position)
                               };
            asteroid.CollisionMove = new ConvexHullCollisionMove(asteroid)
                                         {
                                             Entity =
                                                 {
                                                     Mass = mass,
                                                     LinearVelocity = drift
                                                 }
                                         };
            asteroid.Components.Add(SessionManager.CurrentSession.CreateNonPlayerAgent<AsteroidAgent>());
            Application.SunBurn.ObjectManager.Submit(asteroid);

            return asteroid;
        }

        public void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            RenderModel = manager.Load<Model>(@"Models/asteroid");
        }

        public void UnloadContent(IContentCatalogue catalogue)
        {
        }
    }
}
