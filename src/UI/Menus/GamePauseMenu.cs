/*
 * Pause screen driven by player one's input, with a title and three buttons. Each button's Clicked
 * event, and the screen's back button as Continue, is turned into a public event raised with this
 * menu as sender. Callers subscribe to the menu's events rather than to the buttons. LoadContent
 * adds the controls to the catalogue and then centers them horizontally on the preferred back
 * buffer.
 */
using System;
using Indiefreaks.Xna.Rendering.Gui;
using Microsoft.Xna.Framework;
using Indiefreaks.Xna.Sessions;
using Indiefreaks.Xna.Core;
using Microsoft.Xna.Framework.Content;

namespace Indiefreaks.AceOnSteroids.UI.Menus
{
    public class GamePauseMenu : Screen, IContentHost
    {
        #region Instance variables

        private readonly Label _pauseLabel;
        private readonly MenuButton _continueButton;
        private readonly MenuButton _tryAgainButton;
        private readonly MenuButton _returnToMainMenu;

        #endregion

        #region Events

        public event EventHandler ContinueButtonClicked;
        public event EventHandler TryAgainButtonClicked;
        public event EventHandler ReturnToMainMenuButtonClicked;

        #endregion

        #region Constructor / Finalizer

        /// <summary>
        /// Reads input from the player identified as logical player one, so that player needs to be
        /// identified before this menu is constructed.
        /// </summary>
        public GamePauseMenu() : base(true, true, SessionManager.GetIdentifiedPlayer(LogicalPlayerIndex.One).Input)
        {
            // Pressing back behaves the same as choosing Continue.
            BackButtonPressed += OnContinueButtonClicked;

            _pauseLabel = new Label("Fonts/GuiFontBig", "PAUSE");
            _continueButton = new MenuButton("CONTINUE");
            _continueButton.Clicked += OnContinueButtonClicked;
            _tryAgainButton = new MenuButton("TRY AGAIN");
            _tryAgainButton.Clicked += OnTryAgainButtonClicked;
            _returnToMainMenu = new MenuButton("MAIN MENU");
            _returnToMainMenu.Clicked += OnReturnToMainMenuButtonClicked;

            Add(_pauseLabel);
            Add(_continueButton);
            Add(_tryAgainButton);
            Add(_returnToMainMenu);
        }

        /// <summary>
        /// Detaches the handlers that the constructor attached to the three buttons.
        /// </summary>
        ~GamePauseMenu()
        {
            _continueButton.Clicked -= OnContinueButtonClicked;
            _tryAgainButton.Clicked -= OnTryAgainButtonClicked;
            _returnToMainMenu.Clicked -= OnReturnToMainMenuButtonClicked;
        }

        #endregion

        #region Methods

        private void OnContinueButtonClicked(object sender, EventArgs e)
        {
            // Raises nothing when there are no subscribers. The sender becomes this menu and the
            // arguments become EventArgs.Empty.
            if (ContinueButtonClicked != null)
                ContinueButtonClicked(this, EventArgs.Empty);
        }

        private void OnTryAgainButtonClicked(object sender, EventArgs e)
        {
            if (TryAgainButtonClicked != null)
                TryAgainButtonClicked(this, EventArgs.Empty);
        }

        private void OnReturnToMainMenuButtonClicked(object sender, EventArgs e)
        {
            if (ReturnToMainMenuButtonClicked != null)
                ReturnToMainMenuButtonClicked(this, EventArgs.Empty);
        }

        #endregion

        #region IContentHost Members

        public void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            catalogue.Add(_pauseLabel);
            catalogue.Add(_continueButton);
            catalogue.Add(_tryAgainButton);
            catalogue.Add(_returnToMainMenu);

            // Layout uses the preferred back buffer size rather than the current viewport.
            var centerX = Application.Graphics.PreferredBackBufferWidth / 2;
            var centerY = Application.Graphics.PreferredBackBufferHeight / 2;

            _pauseLabel.X = centerX - _pauseLabel.Width / 2;
            _pauseLabel.Y = 100;

            // Each button is centered on the width of its selected-state background texture.
            _continueButton.X = centerX - _continueButton.Selected.BackgroundTexture.Width / 2;
            // The buttons sit 60 apart around the vertical center; for example, a height of 720
            // gives Y values of 300, 360 and 420.
            _continueButton.Y = centerY - 60;
            // Called after X and Y are set, so the text is centered at the button's final
            // position.
            _continueButton.CenterTextOnBackground();

            _tryAgainButton.X = centerX - _tryAgainButton.Selected.BackgroundTexture.Width / 2;
            _tryAgainButton.Y = centerY;
            _tryAgainButton.CenterTextOnBackground();

            _returnToMainMenu.X = centerX - _returnToMainMenu.Selected.BackgroundTexture.Width / 2;
            _returnToMainMenu.Y = centerY + 60;
            _returnToMainMenu.CenterTextOnBackground();
        }

        public void UnloadContent(IContentCatalogue catalogue) { }

        #endregion
    }
}
