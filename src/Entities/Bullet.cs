/*
 * A shot drawn with the factory's model. Owner marks the ship that fired it, and the bullet's hit
 * test skips that ship.
 */
using SynapseGaming.LightingSystem.Audio;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Rendering;

namespace Indiefreaks.AceOnSteroids.Entities
{
    /// <summary>
    /// A shot, reused through BulletFactory's pool.
    /// </summary>
    public class Bullet : SceneObject
    {
        public Bullet() : base(BulletFactory.BulletModel)
        {
        }

        public SpaceShip Owner { get; set; }
        public PointLight Light { get; set; }
        public AudioSource Sound { get; set; }
    }
}
