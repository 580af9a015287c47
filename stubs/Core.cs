// Stands in for the Indiefreaks Game Framework's core (Indiefreaks.Xna.Core): application, game states, content hosts, timers and interpolators.
using System;
using System.Collections.Generic;
using Indiefreaks.Xna.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Core;

namespace Indiefreaks.Xna.Core
{
    public interface IContentHost
    {
        void LoadContent(IContentCatalogue catalogue, ContentManager manager);
        void UnloadContent(IContentCatalogue catalogue);
    }

    public interface IContentCatalogue
    {
        /// <summary>
        /// Loads the host's content at once.
        /// </summary>
        void Add(IContentHost host);
    }

    public abstract class Application : Game
    {
        private static Color _fadeColor;
        private static float _fadeAlpha;
        private GameState _pendingState;
        private SpriteBatch _spriteBatch;
        private Texture2D _pixel;

        protected Application()
        {
            Graphics = new GraphicsDeviceManager(this);
            SunBurn = new SceneInterface();
            // The engine's scene assets are not shipped: this content manager answers for them.
            Content = new SceneContentManager(Services);
            // Timers and interpolators run on this application's game time alone.
            Timer.Running.Clear();
            Interpolator.Running.Clear();
        }

        public static SceneInterface SunBurn { get; private set; }

        /// <summary>
        /// The state being run, or loaded while its Initialize runs.
        /// </summary>
        public static GameState GameState { get; private set; }

        public static GraphicsDeviceManager Graphics { get; private set; }

        /// <summary>
        /// Covers the screen with the colour, then, after the delay, fades it away.
        /// </summary>
        public static void FadeIn(Color color, float seconds, float delay)
        {
            _fadeColor = color;
            _fadeAlpha = 1;
            Timer.Create(delay, false, tick => Interpolator.Create(1, 0, seconds, step => _fadeAlpha = step.Value, null));
        }

        public static void FadeOut(Color color, float seconds)
        {
            _fadeColor = color;
            Interpolator.Create(_fadeAlpha, 1, seconds, step => _fadeAlpha = step.Value, null);
        }

        /// <summary>
        /// Runs the loading state at once; the state itself is initialized and loaded at the start
        /// of the next update, so the loading state is drawn at least once.
        /// </summary>
        public void LoadGameState(GameState state, GameState loadingState)
        {
            GameState = loadingState;
            loadingState.Initialize();
            loadingState.Load();
            _pendingState = state;
        }

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
            _pixel = new Texture2D(GraphicsDevice, 1, 1);
            _pixel.SetData(new[] { Color.White });
        }

        protected override void Update(GameTime gameTime)
        {
            // Taken up first thing in the frame, so the loading state has been drawn once.
            if (_pendingState != null)
            {
                GameState = _pendingState;
                _pendingState = null;
                GameState.Initialize();
                GameState.Load();
            }

            float elapsed = (float) gameTime.ElapsedGameTime.TotalSeconds;
            Timer.Update(elapsed);
            Interpolator.Update(elapsed);
            if (GameState != null)
            {
                GameState.Update(gameTime);
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            _spriteBatch.Begin();
            if (GameState != null)
            {
                GameState.Draw(gameTime, _spriteBatch);
            }
            _spriteBatch.End();

            // The GUI draws between the layers and the fade.
            base.Draw(gameTime);

            _spriteBatch.Begin();
            _spriteBatch.Draw(_pixel, GraphicsDevice.Viewport.Bounds, _fadeColor * _fadeAlpha);
            _spriteBatch.End();
        }
    }

    public abstract class GameState : IContentCatalogue
    {
        private readonly List<Layer> _layers = new List<Layer>();
        private readonly List<IContentHost> _preLoaded = new List<IContentHost>();
        private bool _isLoaded;

        protected GameState(string name, Application application)
        {
            Application = application;
        }

        public event EventHandler LoadingCompleted;

        public Application Application { get; private set; }

        public SceneInterface SunBurn
        {
            get { return Application.SunBurn; }
        }

        public abstract void Initialize();

        /// <summary>
        /// A layer added after loading loads at once.
        /// </summary>
        public void AddLayer(Layer layer)
        {
            _layers.Add(layer);
            if (_isLoaded && layer is IContentHost)
            {
                ((IContentCatalogue) this).Add((IContentHost) layer);
            }
        }

        /// <summary>
        /// Registers a host whose content loads with this state, or at once once it is loaded.
        /// </summary>
        public void PreLoad(IContentHost host)
        {
            if (_isLoaded)
            {
                ((IContentCatalogue) this).Add(host);
            }
            else
            {
                _preLoaded.Add(host);
            }
        }

        void IContentCatalogue.Add(IContentHost host)
        {
            host.LoadContent(this, Application.Content);
        }

        internal void Load()
        {
            foreach (IContentHost host in _preLoaded)
            {
                ((IContentCatalogue) this).Add(host);
            }
            foreach (Layer layer in _layers.ToArray())
            {
                if (layer is IContentHost)
                {
                    ((IContentCatalogue) this).Add((IContentHost) layer);
                }
            }
            _isLoaded = true;

            if (LoadingCompleted != null)
            {
                LoadingCompleted(this, EventArgs.Empty);
            }
        }

        public virtual void Update(GameTime gameTime)
        {
            foreach (Layer layer in _layers.ToArray())
            {
                layer.Update(gameTime);
            }
        }

        internal void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (Layer layer in _layers)
            {
                if (layer.IsVisible)
                {
                    layer.Draw(gameTime, spriteBatch);
                }
            }
        }
    }

    /// <summary>
    /// Calls its handler once the given game time has passed, once or over and over.
    /// </summary>
    public class Timer
    {
        internal static readonly List<Timer> Running = new List<Timer>();
        private readonly float _seconds;
        private readonly bool _repeats;
        private readonly Action<Timer> _handler;
        private float _elapsed;

        private Timer(float seconds, bool repeats, Action<Timer> handler)
        {
            _seconds = seconds;
            _repeats = repeats;
            _handler = handler;
        }

        public static Timer Create(float seconds, bool repeats, Action<Timer> handler)
        {
            var timer = new Timer(seconds, repeats, handler);
            Running.Add(timer);
            return timer;
        }

        public void Stop()
        {
            Running.Remove(this);
        }

        internal static void Update(float elapsed)
        {
            foreach (Timer timer in Running.ToArray())
            {
                // A handler earlier in this pass may have stopped it.
                if (!Running.Contains(timer))
                {
                    continue;
                }
                timer._elapsed += elapsed;
                if (timer._elapsed < timer._seconds)
                {
                    continue;
                }
                timer._elapsed -= timer._seconds;
                if (!timer._repeats)
                {
                    timer.Stop();
                }
                timer._handler(timer);
            }
        }
    }

    /// <summary>
    /// Moves a value from one number to another over the given game time, reporting each step.
    /// </summary>
    public class Interpolator
    {
        internal static readonly List<Interpolator> Running = new List<Interpolator>();
        private readonly float _from;
        private readonly float _to;
        private readonly float _seconds;
        private readonly Action<Interpolator> _step;
        private readonly Action<Interpolator> _completed;
        private float _elapsed;

        private Interpolator(float from, float to, float seconds, Action<Interpolator> step, Action<Interpolator> completed)
        {
            _from = from;
            _to = to;
            _seconds = seconds;
            _step = step;
            _completed = completed;
            Value = from;
        }

        public float Value { get; private set; }

        public static Interpolator Create(float from, float to, float seconds, Action<Interpolator> step, Action<Interpolator> completed)
        {
            var interpolator = new Interpolator(from, to, seconds, step, completed);
            Running.Add(interpolator);
            return interpolator;
        }

        internal static void Update(float elapsed)
        {
            foreach (Interpolator interpolator in Running.ToArray())
            {
                interpolator._elapsed += elapsed;
                float amount = interpolator._seconds > 0 ? Math.Min(1, interpolator._elapsed / interpolator._seconds) : 1;
                interpolator.Value = MathHelper.Lerp(interpolator._from, interpolator._to, amount);
                interpolator._step(interpolator);
                if (amount < 1)
                {
                    continue;
                }
                Running.Remove(interpolator);
                if (interpolator._completed != null)
                {
                    interpolator._completed(interpolator);
                }
            }
        }
    }
}
