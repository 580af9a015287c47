// Stands in for XNA's Xbox marketplace and trial mode (Microsoft.Xna.Framework.GamerServices.Guide): the game is never bought here.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static Guide()
        {
            IsTrialMode = true;
        }

        /// <summary>
        /// Always true but where a test sets it.
        /// </summary>
        public static bool IsTrialMode { get; set; }

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// There is no marketplace to open.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex playerIndex)
        {
        }
    }
}
