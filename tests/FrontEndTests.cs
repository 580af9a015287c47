/*
 * Drives the real application through its front end with simulated key presses on game time: the
 * press-start screen, sign-in, the main menu in its trial and full versions, and the volume
 * setting. Guide.IsTrialMode and AceOnSteroidsApplication.Volume are static, so a test that
 * changes one puts it back to trial mode or 100 in a finally block before the next test runs.
 */
using System;
using Indiefreaks.AceOnSteroids.Entities;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Indiefreaks.AceOnSteroids.Tests
{
    public class FrontEndTests
    {
        [Fact]
        public void StartTakesPlayerOneOnlyOncePressStartHasFadedIn()
        {
            using (var game = new TestGame())
            {
                var identified = false;
                game.Sessions.PlayerIdentificationEnded += delegate { identified = true; };
                // After one second the press-start screen still ignores Enter, so no player is
                // identified yet.
                game.Run(1);
                game.Press(Keys.Enter);
                Assert.False(identified);

                // About three seconds in, Enter ends identification, and the session manager names
                // the player after the local user.
                game.Run(2);
                game.Press(Keys.Enter);
                Assert.True(identified);
                Assert.Equal(Environment.UserName, Indiefreaks.Xna.Sessions.SessionManager.GetIdentifiedPlayer(Indiefreaks.Xna.Sessions.LogicalPlayerIndex.One).UniqueId);
            }
        }

        [Fact]
        public void MenuButtonActsOnlyAfterItsBlink()
        {
            using (var game = new TestGame())
            {
                var created = false;
                game.Sessions.SessionCreated += delegate { created = true; };
                game.SignIn();
                game.Press(Keys.Enter);
                // The press on PLAY is taken, but its action waits: nothing is created in the two
                // press frames plus half a second, and the session exists by 1.1 seconds.
                game.Run(0.5f);
                Assert.False(created);
                game.Run(0.6f);
                Assert.True(created);
            }
        }

        [Fact]
        public void GetSourceCodeOnlyInFullVersionAndBackReturnsToMenu()
        {
            using (var game = new TestGame())
            {
                var created = false;
                game.Sessions.SessionCreated += delegate { created = true; };
                // The full version puts GET SOURCE CODE under PLAY, which is what the one Down
                // selects.
                Guide.IsTrialMode = false;
                try
                {
                    game.SignIn();
                    game.Press(Keys.Down);
                    game.Press(Keys.Enter);
                    game.Run(2);
                    // The source code screen has the focus: the root menu takes no click.
                    game.Press(Keys.Enter);
                    game.Run(1.2f);
                    Assert.False(created);

                    game.Press(Keys.Escape);
                    game.Press(Keys.Up);
                    game.Press(Keys.Enter);
                    game.Run(1.2f);
                    Assert.True(created);
                }
                finally
                {
                    Guide.IsTrialMode = true;
                }
            }
        }

        [Fact]
        public void TrialMenuHasNoGetSourceCode()
        {
            using (var game = new TestGame())
            {
                var created = false;
                game.Sessions.SessionCreated += delegate { created = true; };
                game.SignIn();
                // PLAY, then EXIT, then PLAY again.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.Run(1.2f);
                // Only PLAY creates a session, so its creation shows the two Downs came back round
                // to it.
                Assert.True(created);
            }
        }

        [Fact]
        public void ThemePlaysAndSoundsFollowVolume()
        {
            AceOnSteroidsApplication.Volume = 40;
            using (var game = new TestGame())
            try
            {
                game.Run(0.1f);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                // A volume of 40 reaches the media player as 0.4.
                Assert.Equal(0.4f, MediaPlayer.Volume, 3);

                game.StartMatch();
                game.Press(Keys.Space);
                // A shot fired in the match plays at the same 0.4.
                Assert.Equal(0.4f, BulletFactory.ActiveBullets[0].Sound.Volume, 3);
            }
            finally
            {
                AceOnSteroidsApplication.Volume = 100;
            }
        }
    }
}
