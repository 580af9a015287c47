namespace Indiefreaks.AceOnSteroids
{
    using System;
    using Indiefreaks.AceOnSteroids.Entities;
    using Indiefreaks.AceOnSteroids.Layers;
    using Indiefreaks.AceOnSteroids.Logic;
    using Indiefreaks.AceOnSteroids.UI.Menus;
    using Indiefreaks.Xna.Core;
    using Indiefreaks.Xna.Rendering;
    using Indiefreaks.Xna.Rendering.Camera;
    using Indiefreaks.Xna.Rendering.Gui;
    using Indiefreaks.Xna.Sessions;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// A match: the player's ship, big asteroids and an enemy ship, with the pause menu and, in
    /// trial mode, a time limit.
    /// </summary>
    public class PlayGameState : GameState
    {
        #region Fields

        /// <summary>
        /// Seconds of play a trial match lasts before the trial menu shows.
        /// </summary>
        private const float TrialTime = 120;

        private static readonly Random Dice = new Random();
        private GamePauseMenuLayer _gamePauseMenuLayer;
        private bool _isPaused;
        private float _playTime;
        private PlayerInput _playerInput;

        #endregion

        #region Constructors

        public PlayGameState(Application application)
            : base("Play", application)
        {
        }

        #endregion

        #region Methods

        public override void Initialize()
        {
            AddLayer(new SunBurnLayer(this,
                                      "Repositories/MainContentRepository",
                                      "Scenes/MainScene"));
            // The same view as the main menu's: straight down on the Y = 0 plane.
            SunBurn.GetManager<ICameraManager>(true).Submit(new TargetCamera3D(Application.GraphicsDevice.Viewport.AspectRatio,
                                                                               1,
                                                                               0.1f,
                                                                               2000)
                                                                {
                                                                    Position = new Vector3(0, 100, 0.001f),
                                                                    TargetPosition = new Vector3(0, -1000, 0)
                                                                });

            BulletFactory.Initialize();
            ExplosionFactory.Initialize();
            AsteroidFactory.Initialize();

            // Created now: it registers its menu once loading completes.
            _gamePauseMenuLayer = new GamePauseMenuLayer(this);
            AddLayer(_gamePauseMenuLayer);

            _playerInput = SessionManager.GetIdentifiedPlayer(LogicalPlayerIndex.One).Input;
            LoadingCompleted += delegate
                                    {
                                        Application.FadeIn(Color.Black, 1, 0);
                                        StartMatch();
                                    };
        }

        /// <summary>
        /// Nothing in the scene moves while the match is paused. Start or Escape pauses; in trial
        /// mode the trial time pauses it for good.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (_isPaused)
            {
                return;
            }
            if (_playerInput.IsPressed(Keys.Escape, Buttons.Start))
            {
                _isPaused = true;
                _gamePauseMenuLayer.Activate();
                return;
            }
            if (Guide.IsTrialMode)
            {
                _playTime += (float) gameTime.ElapsedGameTime.TotalSeconds;
                if (_playTime >= TrialTime)
                {
                    ShowTrialMenu();
                    return;
                }
            }

            base.Update(gameTime);
        }

        public void HidePauseMenu()
        {
            _gamePauseMenuLayer.Deactivate();
            _isPaused = false;
        }

        public void OnTryAgain()
        {
            LeaveFor(new PlayGameState(Application));
        }

        public void OnReturnToMainMenu()
        {
            LeaveFor(new MainMenuGameState(Application, true));
        }

        private void StartMatch()
        {
            var spaceShipModel = Application.Content.Load<Model>("Models/spaceship");

            var playerSpaceShip = new SpaceShip(spaceShipModel);
            playerSpaceShip.Components.Add(new PlayerSpaceShipAgent(_playerInput));
            SunBurn.ObjectManager.Submit(playerSpaceShip);

            // Big asteroids start near the corners, drifting each their own way.
            foreach (var corner in new[] { new Vector3(-70, 0, -35), new Vector3(70, 0, -35), new Vector3(-70, 0, 35), new Vector3(70, 0, 35) })
            {
                double angle = Dice.NextDouble()*MathHelper.TwoPi;
                AsteroidFactory.Create(AsteroidSize.Big, corner, new Vector3((float) Math.Cos(angle), 0, (float) Math.Sin(angle))*6);
            }

            var enemySpaceShip = new SpaceShip(spaceShipModel)
                                     {
                                         World = Matrix.CreateTranslation(0, 0, -45)
                                     };
            var brain = SessionManager.CurrentSession.CreateNonPlayerAgent<EnemySpaceShipBrain>();
            brain.Target = playerSpaceShip;
            enemySpaceShip.Components.Add(brain);
            SunBurn.ObjectManager.Submit(enemySpaceShip);
        }

        /// <summary>
        /// Trial time is over: the match stays paused under the trial menu until the game is
        /// bought or the player leaves.
        /// </summary>
        private void ShowTrialMenu()
        {
            _isPaused = true;
            var xboxTrialMenu = new XboxTrialMenu();
            xboxTrialMenu.PurchaseCancelled += delegate { OnReturnToMainMenu(); };
            xboxTrialMenu.PurchaseCompleted += delegate
                                                   {
                                                       SunBurn.GetManager<IGuiManager>(true).RemoveScreen(xboxTrialMenu);
                                                       _isPaused = false;
                                                   };
            PreLoad(xboxTrialMenu);
            SunBurn.GetManager<IGuiManager>(true).AddScreen(xboxTrialMenu);
            Interpolator.Create(0,
                                1,
                                0.5f,
                                step => xboxTrialMenu.Alpha = step.Value,
                                completed => xboxTrialMenu.SetFocus());
        }

        /// <summary>
        /// Fades to black, then clears the GUI, objects, lights and sounds and loads the next state
        /// behind a wait screen.
        /// </summary>
        private void LeaveFor(GameState nextState)
        {
            Application.FadeOut(Color.Black, 1);
            Timer.Create(1,
                         false,
                         delegate
                             {
                                 SunBurn.GetManager<IGuiManager>(true).Clear();
                                 SunBurn.ObjectManager.Unload();
                                 SunBurn.LightManager.Unload();
                                 SunBurn.AudioManager.Unload();
                                 Application.LoadGameState(nextState, new PleaseWaitGameState(Application));
                             });
        }

        #endregion
    }
}
