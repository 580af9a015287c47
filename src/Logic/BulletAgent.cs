using System.Linq;
using Indiefreaks.AceOnSteroids.Entities;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Logic;
using Microsoft.Xna.Framework;

namespace Indiefreaks.AceOnSteroids.Logic
{
    /// <summary>
    /// Kills its bullet once its lifetime is over, or when it touches a ship that did not fire it,
    /// destroying that ship.
    /// </summary>
    public class BulletAgent : NonPlayerAgent
    {
        private const float LifeTime = 1.5f;
        private float _age;

        public override void Update(GameTime gameTime)
        {
            var bullet = (Bullet) ParentObject;
            _age += (float) gameTime.ElapsedGameTime.TotalSeconds;
            if (_age >= LifeTime)
            {
                BulletFactory.Kill(bullet);
                return;
            }

            SpaceShip target = Application.SunBurn.ObjectManager.OfType<SpaceShip>().FirstOrDefault(
                ship => ship != bullet.Owner && Vector3.Distance(ship.World.Translation, bullet.World.Translation) < SpaceShip.Size);
            if (target != null)
            {
                BulletFactory.Kill(bullet);
                target.Destroy();
            }
        }
    }
}
