/*
 * Draws a fixed string whose font is kept as a path until content loads. Draw needs LoadContent to
 * have run first, since the font is null before that.
 */
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Indiefreaks.AceOnSteroids.Layers
{
    /// <summary>
    /// A line of text centred across the screen at a given height.
    /// </summary>
    public class TextLayer : Layer, IContentHost
    {
        private readonly string _fontPath;
        private readonly string _text;
        private SpriteFont _font;

        public TextLayer(GameState gameState, string fontPath, string text, float y)
            : base(gameState)
        {
            _fontPath = fontPath;
            _text = text;
            Y = y;
            Alpha = 1;
        }

        public float Alpha { get; set; }

        /// <summary>
        /// Height of the text's centre on the screen.
        /// </summary>
        public float Y { get; set; }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Vector2 size = _font.MeasureString(_text);
            // Centres on the preferred width and on Y: at 1280 wide, a 300 by 40 string is drawn
            // at (490, Y - 20).
            var position = new Vector2(Application.Graphics.PreferredBackBufferWidth/2f - size.X/2, Y - size.Y/2);
            // Scaling white by Alpha fades the text, from fully shown at 1 to invisible at 0.
            spriteBatch.DrawString(_font, _text, position, Color.White*Alpha);
        }

        public void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            _font = manager.Load<SpriteFont>(_fontPath);
        }

        public void UnloadContent(IContentCatalogue catalogue)
        {
        }
    }
}
