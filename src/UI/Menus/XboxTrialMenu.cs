/*
 * Shows a screen over the game that tells the player the trial is limited and offers a purchase.
 * It uses player one's input. The MAIN MENU button and the back button both raise
 * PurchaseCancelled. PURCHASE opens the Xbox Marketplace for the input's player. LoadContent
 * registers the four controls with the content catalogue and lays them out from the preferred
 * back-buffer size. Update checks the trial state each frame and raises PurchaseCompleted once the
 * game is no longer a trial.
 */
using System;
using Indiefreaks.Xna.Rendering.Gui;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Sessions;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Indiefreaks.Xna.Logic;
using Microsoft.Xna.Framework.Content;

namespace Indiefreaks.AceOnSteroids.UI.Menus
{
    public class XboxTrialMenu : Screen, IContentHost
    {
        const string TrialMessage = "You are playing the trial version of Ace on Steroids and thus your experience is limited in time.\nIn order to pursue your game session and try to reach a better score,\nyou need to purchase the full game for just 80 MS points.\nMoreover, purchasing the full game, you'll unlock a button in the main menu\nallowing you to request the source code for this game\nthat'll let you experiment creating a full game for Windows, Xbox 360 & Windows Phone 7\nand even try to make a better game than Ace on Steroids ;)\n\nHit purchase to get to the Xbox 360 Marketplace and support our effort!";

        readonly Image _backgroundImage;
        Label _trialMessageLabel;
        MenuButton _buyGameMenuItem;
        MenuButton _cancelMenuItem;

        public event EventHandler PurchaseCancelled;
        public event EventHandler PurchaseCompleted;

        public XboxTrialMenu()
            : base(true, true, SessionManager.GetIdentifiedPlayer(LogicalPlayerIndex.One).Input)
        {
            Alpha = 0f;
            // A one-pixel texture tinted black at 75% opacity. LoadContent later scales it to the
            // full back-buffer size, so it darkens the screen behind the text.
            _backgroundImage = new Image("Textures/UI/1pixel") { Color = Color.Black * 0.75f };
            _trialMessageLabel = new Label("Fonts/GuiFont", TrialMessage);
            _buyGameMenuItem = new MenuButton("PURCHASE");
            _buyGameMenuItem.Clicked += OnBuyGameMenuItemClicked;
            _cancelMenuItem = new MenuButton("MAIN MENU");
            _cancelMenuItem.Clicked += OnCancelMenuItemClicked;
            // The back button shares the cancel handler, so both leave through PurchaseCancelled.
            BackButtonPressed += OnCancelMenuItemClicked;

            Add(_backgroundImage);
            Add(_trialMessageLabel);
            Add(_buyGameMenuItem);
            Add(_cancelMenuItem);
        }

        void OnCancelMenuItemClicked(object sender, EventArgs e)
        {
            if (PurchaseCancelled != null)
            {
                PurchaseCancelled(this, EventArgs.Empty);
            }
        }

        void OnBuyGameMenuItemClicked(object sender, EventArgs e)
        {
            // The Marketplace is shown only when the Guide is not already open, so it is not
            // requested a second time over an open Guide.
            if(!Guide.IsVisible)
            {
                Guide.ShowMarketplace(PlayerInput.PlayerIndex);
            }

            // Focus is set back on this screen after the Marketplace call, so its buttons keep
            // taking input.
            HasFocus = true;
        }


        public void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            catalogue.Add(_backgroundImage);
            catalogue.Add(_trialMessageLabel);
            catalogue.Add(_buyGameMenuItem);
            catalogue.Add(_cancelMenuItem);

            // Scaling the one-pixel image by the back-buffer width and height makes it cover the
            // whole screen.
            _backgroundImage.Scale = new Vector2(Application.Graphics.PreferredBackBufferWidth, Application.Graphics.PreferredBackBufferHeight);

            _trialMessageLabel.X = 100;
            _trialMessageLabel.Y = 200;

            // Centres the button horizontally with integer division. For example, a width of 1280
            // and a 200-pixel background gives 640 - 100 = 540.
            _buyGameMenuItem.X = Application.Graphics.PreferredBackBufferWidth / 2 - _buyGameMenuItem.Selected.BackgroundTexture.Width / 2;
            // The purchase button sits 100 pixels below the bottom of the label, whose top is at Y
            // = 200. Its position therefore depends on the label's height after content is loaded.
            _buyGameMenuItem.Y = _trialMessageLabel.Y + _trialMessageLabel.Height + 100;
            _buyGameMenuItem.CenterTextOnBackground();

            _cancelMenuItem.X = Application.Graphics.PreferredBackBufferWidth / 2 - _cancelMenuItem.Selected.BackgroundTexture.Width / 2;
            // The cancel button is placed 48 pixels below the purchase button.
            _cancelMenuItem.Y = _buyGameMenuItem.Y + 48;
            _cancelMenuItem.CenterTextOnBackground();
        }

        public void UnloadContent(IContentCatalogue catalogue)
        {
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // This check runs on every Update call. The event is therefore raised each frame for
            // as long as the screen keeps updating outside trial mode, not just once.
            if (!Guide.IsTrialMode)
            {
                if(PurchaseCompleted != null)
                {
                    PurchaseCompleted(this, EventArgs.Empty);
                }
            }
        }

    }
}
