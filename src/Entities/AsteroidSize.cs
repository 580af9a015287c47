/*
 * Sizes from smallest up; splitting subtracts one to step down.
 */
namespace Indiefreaks.AceOnSteroids.Entities
{
    public enum AsteroidSize
    {
        Small,
        Medium,
        Big
    }
}
