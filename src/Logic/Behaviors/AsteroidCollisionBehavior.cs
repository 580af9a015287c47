using System.Linq;
using Indiefreaks.AceOnSteroids.Entities;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Logic;
using Microsoft.Xna.Framework;

namespace Indiefreaks.AceOnSteroids.Logic.Behaviors
{
    /// <summary>
    /// A bullet that touches the asteroid is killed and the asteroid explodes and splits in two of
    /// the next size down (a small one is gone); a ship that touches it is destroyed.
    /// </summary>
    public class AsteroidCollisionBehavior : Behavior
    {
        private const float SplitSpeed = 8;

        public AsteroidCollisionBehavior()
        {
            AddLocalCommand(SplitWhenShot);
            // A shot asteroid has left the scene and touches nothing any more.
            AddLocalCommand(() => Application.SunBurn.ObjectManager.Contains(Agent.ParentObject), DestroyTouchedShips);
        }

        /// <summary>
        /// The scale the factory gave the asteroid, which hit tests take as its radius.
        /// </summary>
        private float Radius
        {
            get { return Agent.ParentObject.World.Right.Length(); }
        }

        private object SplitWhenShot(Command command)
        {
            var asteroid = (Asteroid) Agent.ParentObject;
            Vector3 position = asteroid.World.Translation;
            Bullet bullet = BulletFactory.ActiveBullets.FirstOrDefault(
                shot => Vector3.Distance(shot.World.Translation, position) < Radius);
            if (bullet == null)
            {
                return null;
            }

            BulletFactory.Kill(bullet);
            ExplosionFactory.CreateExplosion(position, Radius/Asteroid.SmallScale);
            Application.SunBurn.ObjectManager.Remove(asteroid);
            if (asteroid.AsteroidSize != AsteroidSize.Small)
            {
                // The halves part sideways from the asteroid's drift.
                Vector3 drift = asteroid.CollisionMove.Entity.LinearVelocity;
                Vector3 heading = drift == Vector3.Zero ? Vector3.Forward : Vector3.Normalize(drift);
                Vector3 side = Vector3.Cross(heading, Vector3.Up)*SplitSpeed;
                AsteroidFactory.Create(asteroid.AsteroidSize - 1, position, drift + side);
                AsteroidFactory.Create(asteroid.AsteroidSize - 1, position, drift - side);
            }

            return null;
        }

        private object DestroyTouchedShips(Command command)
        {
            Vector3 position = Agent.ParentObject.World.Translation;
            foreach (SpaceShip spaceShip in Application.SunBurn.ObjectManager.OfType<SpaceShip>().ToArray())
            {
                if (Vector3.Distance(spaceShip.World.Translation, position) < Radius + SpaceShip.Size)
                {
                    spaceShip.Destroy();
                }
            }

            return null;
        }
    }
}
