/*
 * Defines a scene object drawn with the shared asteroid render model and composite static
 * lighting, carrying its size plus fixed scale and mass constants for each of the three sizes.
 */
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Rendering;

namespace Indiefreaks.AceOnSteroids.Entities
{
    public class Asteroid : SceneObject
    {
        public Asteroid() : base(AsteroidFactory.RenderModel)
        {
            StaticLightingType = StaticLightingType.Composite;
        }

        public AsteroidSize AsteroidSize { get; set; }

        public const float BigScale = 15;
        public const float MediumScale = 10;
        public const float SmallScale = 5;
        public const float BigMass = 1.0f;
        public const float MediumMass = 0.5f;
        public const float SmallMass = 0.25f;
    }
}
