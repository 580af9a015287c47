/*
 * Plays matches through TestGame and checks what the scene holds after set stretches of game time:
 * loading, asteroid wrapping and splitting, pooled bullets and explosions, respawning, the enemy's
 * steering, and the pause and trial menus. Most tests start from StartMatch, so times count from a
 * loaded match, and each Press itself adds two frames of 1/60 s. Some tests first remove objects
 * from SunBurn.ObjectManager so that only the bodies under test can meet.
 */
using System.Linq;
using Indiefreaks.AceOnSteroids.Entities;
using Indiefreaks.AceOnSteroids.Logic;
using Indiefreaks.Xna.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Indiefreaks.AceOnSteroids.Tests
{
    public class MatchTests
    {
        [Fact]
        public void PlayLoadsTheMatchBehindPleaseWait()
        {
            using (var game = new TestGame())
            {
                game.SignIn();
                game.Press(Keys.Enter);
                var pleaseWaitShown = false;
                // 150 frames of 1/60 s make 2.5 seconds; the state is sampled on every frame
                // because the please-wait state is seen only while it is current.
                for (var frame = 0; frame < 150; frame++)
                {
                    game.Run(1/60f);
                    pleaseWaitShown |= Application.GameState is PleaseWaitGameState;
                }

                Assert.True(pleaseWaitShown);
                Assert.IsType<PlayGameState>(Application.GameState);
                // The loaded match holds the player's and the enemy's ships and four big
                // asteroids.
                Assert.Equal(2, game.Objects<SpaceShip>().Length);
                Assert.All(game.Objects<Asteroid>(), asteroid => Assert.Equal(AsteroidSize.Big, asteroid.AsteroidSize));
                Assert.Equal(4, game.Objects<Asteroid>().Length);
            }
        }

        [Fact]
        public void AsteroidsStayOnThePlaneWrapAndSplitWhenShot()
        {
            using (var game = new TestGame())
            {
                game.StartMatch();
                Asteroid asteroid = game.Objects<Asteroid>()[0];
                // Put 5 above the plane and past the left edge at x = -200; within one frame it
                // must be back at y = 0 and wrapped round to x > 50.
                asteroid.World = Matrix.CreateScale(Asteroid.BigScale)*Matrix.CreateTranslation(-200, 5, 0);
                game.Run(1/60f);
                Assert.Equal(0, asteroid.World.Translation.Y, 3);
                Assert.True(asteroid.World.Translation.X > 50, "wrapped to the right edge");

                asteroid = game.Objects<Asteroid>()[1];
                // A bullet laid on the second asteroid's centre hits it on the next frame: the big
                // asteroid gives way to two medium pieces and one explosion, and the bullet leaves
                // play.
                Bullet bullet = BulletFactory.Create(Quaternion.Identity, asteroid.World.Translation, game.Objects<SpaceShip>()[0]);
                game.Run(1/60f);
                Assert.DoesNotContain(asteroid, game.Objects<Asteroid>());
                Assert.Equal(2, game.Objects<Asteroid>().Count(piece => piece.AsteroidSize == AsteroidSize.Medium));
                Assert.Single(game.Objects<Explosion>());
                Assert.DoesNotContain(bullet, BulletFactory.ActiveBullets);
            }
        }

        [Fact]
        public void ShipFiresPooledBulletsAndComesBackAfterBeingShot()
        {
            using (var game = new TestGame())
            {
                game.StartMatch();
                SpaceShip player = game.Objects<SpaceShip>()[0];
                // Leaves only the player, so no asteroid or enemy can hit the ship or its bullets.
                Application.SunBurn.ObjectManager.RemoveAll(sceneObject => sceneObject != player);

                game.Press(Keys.Space);
                Bullet bullet = Assert.Single(BulletFactory.ActiveBullets);
                Assert.Same(player, bullet.Owner);
                Assert.Contains(bullet.Light, Application.SunBurn.LightManager);
                Assert.Contains(bullet.Sound, Application.SunBurn.AudioManager);
                float startZ = bullet.World.Translation.Z;
                game.Run(0.5f);
                // Forward is toward -Z: more than 20 units in half a second is over 40 units a
                // second.
                Assert.True(bullet.World.Translation.Z < startZ - 20, "flies forward");

                // About 1.6 seconds after firing, the bullet has outlived its lifetime and left
                // the active list.
                game.Run(1.1f);
                Assert.Empty(BulletFactory.ActiveBullets);
                game.Run(1);
                game.Press(Keys.Space);
                // The next shot comes from the pool: it is the same Bullet object.
                Assert.Same(bullet, Assert.Single(BulletFactory.ActiveBullets));
                // The agent of its first life, past its lifetime, is gone.
                Assert.Single(bullet.Components);
                game.Run(0.5f);
                // Half a second into its second life it is still active, so its lifetime restarts
                // with each shot.
                Assert.Contains(bullet, BulletFactory.ActiveBullets);

                // A bullet owned by a ship made here and never submitted to the scene lands on the
                // player, who is destroyed and taken out of the scene within one frame.
                BulletFactory.Create(Quaternion.Identity, player.World.Translation, new SpaceShip(null));
                game.Run(1/60f);
                Assert.True(player.IsDestroyed);
                Assert.DoesNotContain(player, game.Objects<SpaceShip>());
                // Within 3.1 seconds the player has come back into the scene.
                game.Run(3.1f);
                Assert.False(player.IsDestroyed);
                Assert.Contains(player, game.Objects<SpaceShip>());
            }
        }

        [Fact]
        public void ExplosionLightFadesInThenOutAndReturnsToThePool()
        {
            using (var game = new TestGame())
            {
                game.StartMatch();
                ExplosionFactory.CreateExplosion(Vector3.Zero, 1);
                Explosion explosion = Assert.Single(game.Objects<Explosion>());
                game.Run(0.1f);
                Assert.InRange(explosion.Light.Intensity, 0.2f, 0.8f);
                game.Run(0.2f);
                Assert.Empty(game.Objects<Explosion>());
                // At 0.3 seconds the explosion has left the scene, yet its light is still bright
                // and still submitted.
                Assert.InRange(explosion.Light.Intensity, 0.5f, 0.99f);
                Assert.Contains(explosion.Light, Application.SunBurn.LightManager);

                // By 0.7 seconds the light is gone too, and the next explosion is the same pooled
                // object.
                game.Run(0.4f);
                Assert.DoesNotContain(explosion.Light, Application.SunBurn.LightManager);
                ExplosionFactory.CreateExplosion(Vector3.Zero, 1);
                Assert.Same(explosion, Assert.Single(game.Objects<Explosion>()));
            }
        }

        [Fact]
        public void EnemyAttacksThenWandersWhileThePlayerIsGone()
        {
            using (var game = new TestGame())
            {
                game.StartMatch();
                // With the asteroids gone, neither ship can be hit by one while the enemy closes
                // in.
                Application.SunBurn.ObjectManager.RemoveAll(sceneObject => sceneObject is Asteroid);
                SpaceShip player = game.Objects<SpaceShip>()[0];
                SpaceShip enemy = game.Objects<SpaceShip>()[1];
                EnemySpaceShipBrain brain = enemy.Components.OfType<EnemySpaceShipBrain>().Single();
                float startDistance = Vector3.Distance(player.World.Translation, enemy.World.Translation);

                // Half a second in, the enemy pursues and has closed the gap but holds its fire;
                // by 1.1 seconds it fires.
                game.Run(0.5f);
                Assert.True(brain.AutonomousAgent.SteeringBehaviors.Pursuit.Enabled);
                Assert.False(brain.EnableFire);
                Assert.True(Vector3.Distance(player.World.Translation, enemy.World.Translation) < startDistance);
                game.Run(0.6f);
                Assert.True(brain.EnableFire);

                player.Destroy();
                // Three frames after the player is destroyed, the enemy has dropped pursuit and
                // fire and wanders.
                game.Run(0.05f);
                Assert.True(brain.AutonomousAgent.SteeringBehaviors.Wander.Enabled);
                Assert.False(brain.AutonomousAgent.SteeringBehaviors.Pursuit.Enabled);
                Assert.False(brain.EnableFire);
                // Once the player is back, about three seconds later, pursuit takes over again.
                game.Run(3.1f);
                Assert.True(brain.AutonomousAgent.SteeringBehaviors.Pursuit.Enabled);
                Assert.False(brain.AutonomousAgent.SteeringBehaviors.Wander.Enabled);
            }
        }

        [Fact]
        public void PauseMenuContinuesTriesAgainAndLeaves()
        {
            using (var game = new TestGame())
            {
                PlayGameState match = game.StartMatch();
                Asteroid asteroid = game.Objects<Asteroid>()[0];
                game.Press(Keys.Escape);
                Vector3 pausedAt = asteroid.World.Translation;
                game.Run(1);
                Assert.Equal(pausedAt, asteroid.World.Translation);

                // Enter on the entry the pause menu opens on resumes play within 1.1 seconds.
                game.Press(Keys.Enter);
                game.Run(1.1f);
                Assert.NotEqual(pausedAt, asteroid.World.Translation);

                // Back resumes at once.
                game.Press(Keys.Escape);
                game.Run(0.6f);
                game.Press(Keys.Escape);
                pausedAt = asteroid.World.Translation;
                game.Run(0.1f);
                Assert.NotEqual(pausedAt, asteroid.World.Translation);

                game.Press(Keys.Escape);
                game.Run(0.6f);
                // One Down reaches the entry that restarts, and a new PlayGameState replaces the
                // match.
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.Run(2.2f);
                Assert.NotSame(match, Assert.IsType<PlayGameState>(Application.GameState));

                game.Press(Keys.Escape);
                game.Run(0.6f);
                // In the new match, Up from the entry the pause menu opens on reaches the one that
                // returns to the main menu.
                game.Press(Keys.Up);
                game.Press(Keys.Enter);
                game.Run(2.2f);
                Assert.IsType<MainMenuGameState>(Application.GameState);
            }
        }

        [Fact]
        public void TrialTimePausesUnderTheTrialMenu()
        {
            using (var game = new TestGame())
            {
                game.StartMatch();
                // Steps of 0.5 s carry the match past 120 seconds in 241 frames instead of more
                // than 7,000, and the trial menu that comes up there halts the asteroids.
                game.Run(120.5f, 0.5f);
                Asteroid asteroid = game.Objects<Asteroid>()[0];
                Vector3 pausedAt = asteroid.World.Translation;
                // Enter on the trial menu's first entry keeps the match, still paused and in
                // place.
                game.Press(Keys.Enter);
                game.Run(1.1f);
                Assert.IsType<PlayGameState>(Application.GameState);
                Assert.Equal(pausedAt, asteroid.World.Translation);

                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.Run(2.2f);
                Assert.IsType<MainMenuGameState>(Application.GameState);
            }
        }

        [Fact]
        public void PurchaseDuringTheTrialMenuLetsPlayGoOn()
        {
            using (var game = new TestGame())
            {
                game.StartMatch();
                game.Run(120.5f, 0.5f);
                Asteroid asteroid = game.Objects<Asteroid>()[0];
                Vector3 pausedAt = asteroid.World.Translation;
                // Buying while the trial menu is up lets the asteroids move again within a tenth
                // of a second.
                Guide.IsTrialMode = false;
                try
                {
                    game.Run(0.1f);
                    Assert.NotEqual(pausedAt, asteroid.World.Translation);
                }
                finally
                {
                    Guide.IsTrialMode = true;
                }
            }
        }
    }
}
