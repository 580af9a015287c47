using System;
using System.Collections.Generic;
using System.Reflection;
using Indiefreaks.AceOnSteroids;
using Indiefreaks.AceOnSteroids.Entities;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Sessions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Indiefreaks.AceOnSteroids.Tests
{
    /// <summary>
    /// The real application, run frame by frame on game time, with keys pressed as SDL would.
    /// </summary>
    public class TestGame : AceOnSteroidsApplication
    {
        private TimeSpan _total;

        public TestGame()
        {
            RunOneFrame();
        }

        public ISessionManager Sessions
        {
            get { return SunBurn.GetManager<ISessionManager>(true); }
        }

        public void Run(float seconds, float step = 1/60f)
        {
            for (float time = 0; time < seconds; time += step)
            {
                var gameTime = new GameTime(_total += TimeSpan.FromSeconds(step), TimeSpan.FromSeconds(step));
                Update(gameTime);
                if (BeginDraw())
                {
                    Draw(gameTime);
                    EndDraw();
                }
            }
        }

        public void Press(Keys key)
        {
            // The list of held keys that this game's SDL window fills.
            var heldKeys = (List<Keys>) typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            heldKeys.Add(key);
            Run(1/60f);
            heldKeys.Remove(key);
            Run(1/60f);
        }

        /// <summary>
        /// From the start: press start, sign in, and wait for the main menu.
        /// </summary>
        public void SignIn()
        {
            Run(3);
            Press(Keys.Enter);
            Run(1);
        }

        /// <summary>
        /// From the start to a loaded match, through PLAY.
        /// </summary>
        public PlayGameState StartMatch()
        {
            SignIn();
            Press(Keys.Enter);
            Run(2.2f);
            return Assert.IsType<PlayGameState>(GameState);
        }

        public T[] Objects<T>()
        {
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<T>(SunBurn.ObjectManager));
        }
    }
}
