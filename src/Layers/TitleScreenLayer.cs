using System;
using Indiefreaks.Xna.Core;

namespace Indiefreaks.AceOnSteroids.Layers
{
    /// <summary>
    /// The game's title, first in the middle of the screen, then above the main menu.
    /// </summary>
    public class TitleScreenLayer : TextLayer
    {
        private const float TopY = 120;

        public TitleScreenLayer(GameState gameState)
            : base(gameState, "Fonts/GuiFontBig", "ACE ON STEROIDS", Application.Graphics.PreferredBackBufferHeight/2f)
        {
        }

        public event EventHandler MovedToTop;

        /// <summary>
        /// Slides the title up over half a second, then raises MovedToTop.
        /// </summary>
        public void MoveToTop()
        {
            Interpolator.Create(Y,
                                TopY,
                                0.5f,
                                step => Y = step.Value,
                                delegate
                                    {
                                        if (MovedToTop != null)
                                        {
                                            MovedToTop(this, EventArgs.Empty);
                                        }
                                    });
        }
    }
}
