/*
 * Runs the main menu screens over a 3D background scene. Initialize starts the theme music, adds
 * the scene layer and a camera looking down on it, adds hidden title and press-start layers, and
 * subscribes to the session manager's events. Its LoadingCompleted handler runs a timed chain. The
 * screen fades in, and after one second the title fades in. Then either ShowMenu runs, when the
 * start screen is skipped, or the press-start label fades in and player identification begins.
 * ShowMenu brings the title to the top and adds the main menu layer once that move finishes. When
 * a session is created, the screen fades to black and, after one second, the scene is unloaded and
 * the play state loads.
 */
namespace Indiefreaks.AceOnSteroids
{
    using System;
    using Indiefreaks.AceOnSteroids.Layers;
    using Indiefreaks.Xna.Core;
    using Indiefreaks.Xna.Rendering;
    using Indiefreaks.Xna.Rendering.Camera;
    using Indiefreaks.Xna.Rendering.Gui;
    using Indiefreaks.Xna.Sessions;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Media;
    using SynapseGaming.LightingSystem.Core;

    public partial class MainMenuGameState : GameState
    {
        #region Fields (5)

        /// <summary>
        /// Set from the constructor. When true, the title fade goes straight to ShowMenu, and
        /// neither the press-start label nor player identification is started by this chain.
        /// </summary>
        private readonly bool _skipStartScreen;
        /// <summary>
        /// Created only in ShowMenu, after the title layer finishes moving to the top.
        /// </summary>
        private MainMenuLayer _mainMenuLayer;
        private PressStartLayer _pressStartLayer;
        /// <summary>
        /// Background scene layer built in Initialize from the main content repository and scene.
        /// </summary>
        private SunBurnLayer _space3DLayer;
        private TitleScreenLayer _titleScreenLayer;

        #endregion

        #region Constructors (1)

        public MainMenuGameState(Application application, bool skipStartScreen)
            : base("Main Menu", application)
        {
            _skipStartScreen = skipStartScreen;
        }

        #endregion

        #region Methods (4)

        // Public Methods (3)

        public override void Initialize()
        {
            ((AceOnSteroidsApplication) Application).PlayMainThemeSong();

            _space3DLayer = new SunBurnLayer(this,
                                             "Repositories/MainContentRepository",
                                             "Scenes/MainScene");
            AddLayer(_space3DLayer);
            // The camera sits 100 units above the origin and aims down the Y axis toward (0,
            // -1000, 0). The 0.001 Z offset keeps the view direction from being exactly vertical.
            TargetCamera3D camera = new TargetCamera3D(Application.GraphicsDevice.Viewport.AspectRatio,
                                                       1,
                                                       0.1f,
                                                       2000)
                                        {
                                            Position = new Vector3(0,
                                                                   100,
                                                                   0.001f),
                                            TargetPosition = new Vector3(0,
                                                                         -1000,
                                                                         0),
                                            SceneEnvironment =
                                                Application.Content.Load<SceneEnvironment>(
                                                    "Scenes/MenuEnvironment")
                                        };
            SunBurn.GetManager<ICameraManager>(true).Submit(camera);

            // The title and press-start layers begin invisible with zero alpha, and the
            // LoadingCompleted chain fades them in.
            _titleScreenLayer = new TitleScreenLayer(this)
                                    {
                                        IsVisible = false,
                                        Alpha = 0
                                    };
            AddLayer(_titleScreenLayer);
            _pressStartLayer = new PressStartLayer(this)
                                   {
                                       IsVisible = false,
                                       Alpha = 0
                                   };
            AddLayer(_pressStartLayer);

            // OnSessionCreated unsubscribes itself when it runs. OnPlayerIdentificationEnded stays
            // attached.
            ISessionManager sessionManager = Application.SunBurn.GetManager<ISessionManager>(true);
            sessionManager.PlayerIdentificationEnded += OnPlayerIdentificationEnded;
            sessionManager.SessionCreated += OnSessionCreated;

            LoadingCompleted += delegate
                                    {
                                        // Starts the fade in from black as soon as loading
                                        // finishes, while the title layer becomes visible but
                                        // still has zero alpha.
                                        Application.FadeIn(Color.Black, 1, 0.25f);
                                        _titleScreenLayer.IsVisible = true;
                                        // Waits one second, then fades the title alpha from 0 to 1
                                        // over a quarter second. The next step runs in the
                                        // interpolator's completion callback.
                                        Timer.Create(1,
                                                     false,
                                                     tick =>
                                                     Interpolator.Create(0,
                                                                         1,
                                                                         0.25f,
                                                                         step =>
                                                                         _titleScreenLayer.Alpha = step.Value,
                                                                         delegate(Interpolator onTitleScreenFadeInCompleted)
                                                                             {
                                                                                 // Skipping jumps straight to the menu. The
                                                                                 // press-start label stays hidden, and player
                                                                                 // identification is not started from here.
                                                                                 if (_skipStartScreen)
                                                                                 {
                                                                                     ShowMenu();

                                                                                     return;
                                                                                 }
                                                                                 _pressStartLayer.IsVisible = true;
                                                                                 // The press-start label fades in over a quarter
                                                                                 // second, like the title.
                                                                                 Interpolator.Create(0,
                                                                                                     1,
                                                                                                     0.25f,
                                                                                                     step =>
                                                                                                     _pressStartLayer.
                                                                                                         Alpha =
                                                                                                         step.Value,
                                                                                                     delegate(
                                                                                                         Interpolator
                                                                                                             onPressStartLabelFadeInCompleted)
                                                                                                         {
                                                                                                             // Player identification starts only once the
                                                                                                             // press-start label is fully shown. The session
                                                                                                             // manager then raises the events subscribed in
                                                                                                             // Initialize.
                                                                                                             Application.
                                                                                                                 SunBurn
                                                                                                                 .
                                                                                                                 GetManager
                                                                                                                    <
                                                                                                                    ISessionManager
                                                                                                                     >
                                                                                                                     (
                                                                                                                         true)
                                                                                                                 .
                                                                                                                 BeginPlayerIdentification
                                                                                                                     ();
                                                                                                         });
                                                                             }));
                                    };
        }

        /// <summary>
        /// Hides the press-start label and moves the title to the top. The main menu layer is built
        /// only when the title raises MovedToTop.
        /// </summary>
        public void ShowMenu()
        {
            _pressStartLayer.IsVisible = false;
            _titleScreenLayer.MoveToTop();
            _titleScreenLayer.MovedToTop +=
                delegate
                    {
                        _mainMenuLayer = new MainMenuLayer(this);
                        AddLayer(_mainMenuLayer);
                    };
        }

        /// <summary>
        /// Fades to black over one second, and the one-second timer fires as that fade ends. Only
        /// then is the scene torn down and PlayGameState loaded, with a PleaseWaitGameState passed
        /// alongside it. The handler detaches itself, so a later SessionCreated does not start a
        /// second load.
        /// </summary>
        private void OnSessionCreated(object sender, EventArgs e)
        {
            Application.FadeOut(Color.Black, 1);
            Timer.Create(1,
                         false,
                         delegate
                             {
                                 // GUI screens, scene objects and lights are cleared before the
                                 // play state loads.
                                 SunBurn.GetManager<IGuiManager>(true).Clear();
                                 SunBurn.ObjectManager.Unload();
                                 SunBurn.LightManager.Unload();
                                 Application.LoadGameState(new PlayGameState(Application),
                                                           new PleaseWaitGameState(Application));
                             });
            SunBurn.GetManager<ISessionManager>(true).SessionCreated -= OnSessionCreated;
        }

        // Private Methods (1)

        #endregion
    }
}
