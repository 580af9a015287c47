/*
 * Builds the main menu's buttons in order and keeps them in a list so LoadContent can register and
 * lay them out. Play asks the session manager for a single local session. The source-code screen
 * is created once and fades in as a separate GUI screen; its back button removes that screen and
 * gives focus back to this menu.
 */
using System;
using System.Collections.Generic;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Rendering.Gui;
using Indiefreaks.Xna.Sessions;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace Indiefreaks.AceOnSteroids.UI.Menus
{
    /// <summary>
    /// PLAY, GET SOURCE CODE (full version only) and EXIT.
    /// </summary>
    public class RootMainMenu : Screen, IContentHost
    {
        #region Instance variables

        private readonly List<MenuButton> _buttons = new List<MenuButton>();
        /// <summary>
        /// Null in trial mode, because only the full version creates it; content loading and the
        /// click handlers rely on that.
        /// </summary>
        private GetSourceCodeMenu _getSourceCodeMenu;

        #endregion

        #region Constructor / Finalizer

        public RootMainMenu() : base(true, true, SessionManager.GetIdentifiedPlayer(LogicalPlayerIndex.One).Input)
        {
            AddButton("PLAY", OnPlayButtonClicked);
            if (!Guide.IsTrialMode)
            {
                AddButton("GET SOURCE CODE", OnGetSourceCodeButtonClicked);
                _getSourceCodeMenu = new GetSourceCodeMenu();
                _getSourceCodeMenu.BackButtonPressed += OnGetSourceCodeMenuBackButtonPressed;
            }
            AddButton("EXIT", OnExitButtonClicked);
        }

        #endregion

        #region Methods

        private void AddButton(string text, EventHandler onClicked)
        {
            var button = new MenuButton(text);
            button.Clicked += onClicked;
            _buttons.Add(button);
            Add(button);
        }

        private void OnPlayButtonClicked(object sender, EventArgs e)
        {
            // MainMenuGameState.OnSessionCreated takes it from there.
            Application.SunBurn.GetManager<ISessionManager>(true).CreateSingleLocalSession();
        }

        private void OnGetSourceCodeButtonClicked(object sender, EventArgs e)
        {
            // Reset to transparent each time so that reopening fades in again; focus moves to the
            // screen only when the half-second fade ends.
            _getSourceCodeMenu.Alpha = 0;
            Application.SunBurn.GetManager<IGuiManager>(true).AddScreen(_getSourceCodeMenu);
            Interpolator.Create(0,
                                1,
                                0.5f,
                                step => _getSourceCodeMenu.Alpha = step.Value,
                                completed => _getSourceCodeMenu.SetFocus());
        }

        private void OnGetSourceCodeMenuBackButtonPressed(object sender, EventArgs e)
        {
            // Drops focus before removing the screen, then takes focus back so that input reaches
            // this menu again.
            _getSourceCodeMenu.LoseFocus();
            Application.SunBurn.GetManager<IGuiManager>(true).RemoveScreen(_getSourceCodeMenu);
            SetFocus();
        }

        private void OnExitButtonClicked(object sender, EventArgs e)
        {
            Application.GameState.Application.Exit();
        }

        #endregion

        #region IContentHost Members

        public void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            // Laid out like the pause menu: centred, 60 pixels apart around the vertical centre.
            var centerX = Application.Graphics.PreferredBackBufferWidth / 2;
            // The first button's top sits 60 pixels above the centre, so at 720 high the y values
            // run 300, 360 and 420 for three buttons.
            var y = Application.Graphics.PreferredBackBufferHeight / 2 - 60;
            foreach (MenuButton button in _buttons)
            {
                catalogue.Add(button);
                // Centred by the selected state's background width, which is read after the button
                // joins the catalogue.
                button.X = centerX - button.Selected.BackgroundTexture.Width / 2;
                button.Y = y;
                button.CenterTextOnBackground();
                y += 60;
            }

            if (_getSourceCodeMenu != null)
            {
                // Added only when it exists, so its content loads along with this menu's.
                catalogue.Add(_getSourceCodeMenu);
            }
        }

        public void UnloadContent(IContentCatalogue catalogue) { }

        #endregion
    }
}
