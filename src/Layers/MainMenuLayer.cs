/*
 * Game layer that shows the main menu. The constructor creates the root menu screen, adds it to
 * the GUI manager and gives it focus. LoadContent later adds that screen to the content catalogue,
 * so its own content is loaded with the layer's.
 */
using Indiefreaks.AceOnSteroids.UI.Menus;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Rendering;
using Indiefreaks.Xna.Rendering.Gui;
using Microsoft.Xna.Framework.Content;

namespace Indiefreaks.AceOnSteroids.Layers
{
    public class MainMenuLayer : Layer, IContentHost
    {
        #region Instance variables

        private readonly RootMainMenu _rootMainMenu;

        #endregion

        #region Constructor / Finalizer

        public MainMenuLayer(GameState gameState) : base(gameState)
        {
            _rootMainMenu = new RootMainMenu();
            Application.SunBurn.GetManager<IGuiManager>().AddScreen(_rootMainMenu);
            _rootMainMenu.SetFocus();
        }

        #endregion

        #region IContentHost Members

        public void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            catalogue.Add(_rootMainMenu);
        }

        public void UnloadContent(IContentCatalogue catalogue) { }

        #endregion
    }
}
