using Indiefreaks.Xna.Rendering.Particles;
using SynapseGaming.LightingSystem.Audio;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Rendering;

namespace Indiefreaks.AceOnSteroids.Entities
{
    /// <summary>
    /// A particle emitter with its light and sound, reused through ExplosionFactory's pool; it has
    /// no model of its own.
    /// </summary>
    public class Explosion : SceneObject
    {
        public Explosion() : base(null)
        {
        }

        public float ParticlesPerSecond { get; set; }
        public ParticleSystem ParticleSystem { get; set; }
        public ParticleTransformMode TransformMode { get; set; }
        public PointLight Light { get; set; }
        public AudioSource Sound { get; set; }
    }
}
