/*
 * Entry point: creates the application, runs its loop, and disposes of it once Run returns.
 */
namespace Indiefreaks.AceOnSteroids
{
    public static class Program
    {
        public static void Main()
        {
            using (var game = new AceOnSteroidsApplication())
            {
                game.Run();
            }
        }
    }
}
