/*
 * Overlay screen that starts fully transparent. It shows introductory text, then player one's
 * unique id and a code derived from that id, over a darkened full-screen background. The id and
 * code are computed once, in the constructor. LoadContent adds the controls to the catalogue and
 * lays them out against the preferred back buffer size.
 */
using System;
using Indiefreaks.Xna.Rendering.Gui;
using Microsoft.Xna.Framework;
using Indiefreaks.Xna.Sessions;
using Indiefreaks.Xna.Core;
using Microsoft.Xna.Framework.Content;

namespace Indiefreaks.AceOnSteroids.UI.Menus
{
    public class GetSourceCodeMenu : Screen, IContentHost
    {
        #region Instance variables

        private const string IntroductionText = "By purchasing Ace on Steroids, you have been granted access to its source code!\nNorthwind Games shares this with you to teach how to make your own video games using Microsoft Xna Framework,\nthe SunBurn engine and our free and open source Indiefreaks Game Framework.\n\nIf you want to retrieve the source code, you'll have to send an email to webmaster@northwindgames.example\nwith the following information:";
        private readonly Image _backgroundImage;
        private readonly Label _introductionLabel;
        private readonly Label _idLabel;
        private readonly Label _codeLabel;

        #endregion

        #region Constructor / Finalizer

        public GetSourceCodeMenu() : base(true, true, SessionManager.GetIdentifiedPlayer(LogicalPlayerIndex.One).Input)
        {
            Alpha = 0.0f;

            // A one-pixel texture tinted black at 75% opacity; LoadContent scales it to cover the
            // whole back buffer.
            _backgroundImage = new Image("Textures/UI/1pixel") { Color = Color.Black * 0.75f };
            _introductionLabel = new Label("Fonts/GuiFont", IntroductionText);

            var id = GetID();
            var code = GetCode(id);

            _idLabel = new Label("Fonts/GuiFont", "ID: "+ id);
            _codeLabel = new Label("Fonts/GuiFont", "Code: " + code);

            Add(_backgroundImage);
            Add(_introductionLabel);
            Add(_idLabel);
            Add(_codeLabel);
        }

        #endregion

        #region Methods

        private string GetID()
        {
            // The id is upper-cased so the displayed id and the code always come from the same
            // text.
            return SessionManager.GetIdentifiedPlayer(LogicalPlayerIndex.One).UniqueId.ToUpper();
        }

        private string GetCode(string id)
        {
            // The code is the sum of the UTF-16 values of the id's characters, written as at least
            // four hex digits. For example, "AB" gives 65 + 66 = 131, shown as 0083. Larger sums
            // print more digits, and an empty id gives 0000.
            var chars = id.ToCharArray();
            var tally = 0;

            foreach (var cur in chars)
                tally += Convert.ToInt32(cur);

            return tally.ToString("X4").ToUpper();
        }

        #endregion

        #region IContentHost Members

        public void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            catalogue.Add(_backgroundImage);
            catalogue.Add(_introductionLabel);
            catalogue.Add(_idLabel);
            catalogue.Add(_codeLabel);

            // scale background image to screen size
            _backgroundImage.Scale = new Vector2(Application.Graphics.PreferredBackBufferWidth, Application.Graphics.PreferredBackBufferHeight);

            // do some basic positioning
            _introductionLabel.X = 100;
            _introductionLabel.Y = 200;

            var x = Application.Graphics.PreferredBackBufferWidth / 2;
            _idLabel.X = x - _idLabel.Width / 2;
            // The intro starts at Y 200, so its height plus 200 puts the id line just below it;
            // the code line follows 24 lower.
            _idLabel.Y = _introductionLabel.Height + 200;

            _codeLabel.X = x - _codeLabel.Width / 2;
            _codeLabel.Y = _idLabel.Y + 24;
        }

        public void UnloadContent(IContentCatalogue catalogue) { }

        #endregion
    }
}
