/*
 * Sets up the game at a 1280 by 720 back buffer and registers the session and GUI managers both as
 * game components and as SunBurn managers, along with camera and particle managers. Once base
 * initialization has run, it opens the main menu behind a wait screen. The main theme is loaded
 * with the content and, when asked for, plays on a loop at the shared Volume.
 */
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Live;
using Indiefreaks.Xna.Rendering.Camera;
using Indiefreaks.Xna.Rendering.Gui;
using Indiefreaks.Xna.Rendering.Particles;
using Microsoft.Xna.Framework.Media;

namespace Indiefreaks.AceOnSteroids
{
    public class AceOnSteroidsApplication : Application
    {
        #region Fields

        private Song _mainThemeSong;

        #endregion

        #region Constructors

        public AceOnSteroidsApplication()
        {
            Graphics.PreferredBackBufferWidth = 1280;
            Graphics.PreferredBackBufferHeight = 720;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Volume of the music and of every sound, from 0 to 100.
        /// </summary>
        public static int Volume { get; set; } = 100;

        #endregion

        #region Methods

        public void PlayMainThemeSong()
        {
            MediaPlayer.IsRepeating = true;
            // Volume runs from 0 to 100 and the media player takes 0 to 1, so 75 becomes 0.75f;
            // dividing by a float keeps integer division from turning it into 0.
            MediaPlayer.Volume = Volume/100f;
            MediaPlayer.Play(_mainThemeSong);
        }

        protected override void Initialize()
        {
            // The session manager reads the players' input after the GUI has used it (see its
            // update order); both are game components.
            var sessionManager = new LiveSessionManager(this);
            var guiManager = new GuiManager(this);
            Components.Add(sessionManager);
            Components.Add(guiManager);
            SunBurn.AddManager(sessionManager);
            SunBurn.AddManager(guiManager);
            SunBurn.AddManager(new CameraManager());
            SunBurn.AddManager(new ParticleSystemManager());

            // The components are added before this call so the framework initializes them with the
            // game; the first state is loaded only afterwards, once its managers are in place.
            base.Initialize();

            LoadGameState(new MainMenuGameState(this, false), new PleaseWaitGameState(this));
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            _mainThemeSong = Content.Load<Song>("Music/MainTheme");
        }

        #endregion
    }
}
