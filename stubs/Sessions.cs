// Stands in for the framework's sessions (Indiefreaks.Xna.Sessions): identified local players, their input, and the session that makes agents.
using System;
using System.Collections.Generic;
using Indiefreaks.Xna.Logic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Indiefreaks.Xna.Sessions
{
    public enum LogicalPlayerIndex
    {
        One
    }

    public interface ISessionManager
    {
        event EventHandler PlayerIdentificationEnded;
        event EventHandler SessionCreated;
        void BeginPlayerIdentification();
        void CreateSingleLocalSession();
    }

    public static class SessionManager
    {
        internal static readonly Dictionary<LogicalPlayerIndex, IdentifiedPlayer> IdentifiedPlayers = new Dictionary<LogicalPlayerIndex, IdentifiedPlayer>();

        public static Session CurrentSession { get; internal set; }

        public static IdentifiedPlayer GetIdentifiedPlayer(LogicalPlayerIndex index)
        {
            return IdentifiedPlayers[index];
        }
    }

    public class Session
    {
        public T CreateNonPlayerAgent<T>() where T : NonPlayerAgent, new()
        {
            return new T();
        }
    }

    public class IdentifiedPlayer
    {
        internal IdentifiedPlayer(PlayerInput input, string uniqueId)
        {
            Input = input;
            UniqueId = uniqueId;
        }

        public PlayerInput Input { get; private set; }
        public string UniqueId { get; private set; }
    }

    /// <summary>
    /// The keyboard and the pad of one player, as read at the end of the last frame.
    /// </summary>
    public class PlayerInput
    {
        private KeyboardState _keyboard;
        private KeyboardState _lastKeyboard;
        private GamePadState _gamePad;
        private GamePadState _lastGamePad;

        internal PlayerInput(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
            // Read twice so that what is held down now does not count as a new press.
            Update();
            Update();
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public bool IsDown(Keys key, Buttons button)
        {
            return _keyboard.IsKeyDown(key) || _gamePad.IsButtonDown(button);
        }

        public bool IsPressed(Keys key, Buttons button)
        {
            return IsDown(key, button) && !_lastKeyboard.IsKeyDown(key) && !_lastGamePad.IsButtonDown(button);
        }

        internal void Update()
        {
            _lastKeyboard = _keyboard;
            _lastGamePad = _gamePad;
            _keyboard = Keyboard.GetState();
            _gamePad = GamePad.GetState(PlayerIndex);
        }
    }
}

namespace Indiefreaks.Xna.Live
{
    using Indiefreaks.Xna.Sessions;

    /// <summary>
    /// Stands in for the Xbox LIVE sign-in: the first pad to press Start or A, or the keyboard with
    /// Enter or Space (as pad one), becomes player one under the local user's name.
    /// </summary>
    public class LiveSessionManager : GameComponent, ISessionManager
    {
        private bool _isIdentifying;

        public LiveSessionManager(Game game)
            : base(game)
        {
            // Inputs are read after the game state and the GUI have used this frame's, so both see
            // a press in the same frame.
            UpdateOrder = 1;
        }

        public event EventHandler PlayerIdentificationEnded;
        public event EventHandler SessionCreated;

        public void BeginPlayerIdentification()
        {
            _isIdentifying = true;
        }

        public void CreateSingleLocalSession()
        {
            SessionManager.CurrentSession = new Session();
            if (SessionCreated != null)
            {
                SessionCreated(this, EventArgs.Empty);
            }
        }

        public override void Update(GameTime gameTime)
        {
            foreach (IdentifiedPlayer player in SessionManager.IdentifiedPlayers.Values)
            {
                player.Input.Update();
            }
            if (_isIdentifying)
            {
                Identify();
            }
        }

        private void Identify()
        {
            KeyboardState keyboard = Keyboard.GetState();
            for (var index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                GamePadState gamePad = GamePad.GetState(index);
                bool keyboardPressed = index == PlayerIndex.One && (keyboard.IsKeyDown(Keys.Enter) || keyboard.IsKeyDown(Keys.Space));
                if (keyboardPressed || gamePad.IsButtonDown(Buttons.Start) || gamePad.IsButtonDown(Buttons.A))
                {
                    _isIdentifying = false;
                    SessionManager.IdentifiedPlayers[LogicalPlayerIndex.One] = new IdentifiedPlayer(new PlayerInput(index), Environment.UserName);
                    if (PlayerIdentificationEnded != null)
                    {
                        PlayerIdentificationEnded(this, EventArgs.Empty);
                    }
                    return;
                }
            }
        }
    }
}
