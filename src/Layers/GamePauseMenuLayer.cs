/*
 * Owns the pause menu screen for the play state and drives its show and hide fades. The menu
 * starts hidden and is added to the GUI manager only once the game state finishes loading.
 * Activate fades the alpha from 0 to 1 over half a second and gives focus only when the fade ends.
 * Deactivate drops focus at once, then fades out and hides the menu. The three button handlers
 * cast the owning game state to PlayGameState and forward to it, so this layer works only inside
 * that state.
 */
using System;
using Indiefreaks.AceOnSteroids.UI.Menus;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Rendering;
using Indiefreaks.Xna.Rendering.Gui;
using Microsoft.Xna.Framework.Content;
using SynapseGaming.LightingSystem.Core;

namespace Indiefreaks.AceOnSteroids.Layers
{
    public class GamePauseMenuLayer : Layer, IContentHost
    {
        /// <summary>
        /// Created hidden in the constructor. LoadContent registers it with the content catalogue,
        /// and the LoadingCompleted handler adds it as a GUI screen.
        /// </summary>
        private readonly GamePauseMenu _gamePauseMenu;

        public GamePauseMenuLayer(GameState gameState)
            : base(gameState)
        {
            _gamePauseMenu = new GamePauseMenu
                                 {
                                     IsVisible = false
                                 };
            _gamePauseMenu.ContinueButtonClicked += OnContinueButtonClicked;
            _gamePauseMenu.TryAgainButtonClicked += OnTryAgainButtonClicked;
            _gamePauseMenu.ReturnToMainMenuButtonClicked += OnReturnToMainMenuButtonClicked;

            // The screen is added only after loading completes, so it is never shown before its
            // content is loaded.
            GameState.LoadingCompleted += delegate {
                                              Application.SunBurn.GetManager<IGuiManager>(true).AddScreen(
                                                  _gamePauseMenu);
                                          };
        }

        /// <summary>
        /// The finalizer detaches the three button handlers subscribed in the constructor.
        /// </summary>
        ~GamePauseMenuLayer()
        {
            _gamePauseMenu.ContinueButtonClicked -= OnContinueButtonClicked;
            _gamePauseMenu.TryAgainButtonClicked -= OnTryAgainButtonClicked;
            _gamePauseMenu.ReturnToMainMenuButtonClicked -= OnReturnToMainMenuButtonClicked;
        }

        public void Activate()
        {
            _gamePauseMenu.Alpha = 0;
            _gamePauseMenu.IsVisible = true;

            // Focus is set in the completion callback, so the menu takes input only once it is
            // fully opaque.
            Interpolator.Create(0,
                                1,
                                0.5f,
                                delegate(Interpolator step) { _gamePauseMenu.Alpha = step.Value; },
                                delegate(Interpolator completed) { _gamePauseMenu.SetFocus(); });
        }

        public void Deactivate()
        {
            _gamePauseMenu.Alpha = 1;
            // Focus is dropped before the fade starts, so the fading menu takes no input.
            _gamePauseMenu.LoseFocus();
            Interpolator.Create(1,
                                0,
                                0.5f,
                                delegate(Interpolator step) { _gamePauseMenu.Alpha = step.Value; },
                                delegate(Interpolator completed) { _gamePauseMenu.IsVisible = false; });
        }

        /// <summary>
        /// Does not call Deactivate itself; it only asks the play state to hide the pause menu.
        /// </summary>
        private void OnContinueButtonClicked(object sender, EventArgs e)
        {
            ((PlayGameState) GameState).HidePauseMenu();
        }

        private void OnTryAgainButtonClicked(object sender, EventArgs e)
        {
            // The fade-out starts before the play state reacts, as in the main-menu handler below.
            Deactivate();
            ((PlayGameState) GameState).OnTryAgain();
        }

        private void OnReturnToMainMenuButtonClicked(object sender, EventArgs e)
        {
            Deactivate();
            ((PlayGameState) GameState).OnReturnToMainMenu();
        }

        public void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            catalogue.Add(_gamePauseMenu);
        }

        public void UnloadContent(IContentCatalogue catalogue)
        {
        }
    }
}
