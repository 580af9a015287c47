namespace Indiefreaks.AceOnSteroids
{
    using System;

    public partial class MainMenuGameState
    {
        /// <summary>
        /// Player one is known: the menu takes the place of press-start.
        /// </summary>
        private void OnPlayerIdentificationEnded(object sender, EventArgs e)
        {
            ShowMenu();
        }
    }
}
