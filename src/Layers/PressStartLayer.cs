/*
 * Shows PRESS START three quarters of the way down the screen, at 540 pixels on a 720-high screen.
 */
using Indiefreaks.Xna.Core;

namespace Indiefreaks.AceOnSteroids.Layers
{
    public class PressStartLayer : TextLayer
    {
        public PressStartLayer(GameState gameState)
            : base(gameState, "Fonts/GuiFont", "PRESS START", Application.Graphics.PreferredBackBufferHeight*3/4f)
        {
        }
    }
}
