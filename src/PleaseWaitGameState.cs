using Indiefreaks.AceOnSteroids.Layers;
using Indiefreaks.Xna.Core;
using Microsoft.Xna.Framework;

namespace Indiefreaks.AceOnSteroids
{
    /// <summary>
    /// Shown while the next game state loads.
    /// </summary>
    public class PleaseWaitGameState : GameState
    {
        public PleaseWaitGameState(Application application)
            : base("Please Wait", application)
        {
        }

        public override void Initialize()
        {
            AddLayer(new TextLayer(this, "Fonts/GuiFontBig", "PLEASE WAIT", Application.Graphics.PreferredBackBufferHeight/2));
            // A fade-out before the load has left the screen black: lift it so the text shows.
            LoadingCompleted += delegate { Application.FadeIn(Color.Black, 0.25f, 0); };
        }
    }
}
