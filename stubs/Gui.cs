// Stands in for the framework's GUI (Indiefreaks.Xna.Rendering.Gui): screens of labels, images and buttons drawn with a SpriteBatch and driven by a player's input.
using System;
using System.Collections.Generic;
using System.Linq;
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Sessions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Indiefreaks.Xna.Rendering.Gui
{
    public interface IGuiManager
    {
        void AddScreen(Screen screen);
        void RemoveScreen(Screen screen);
        void Clear();
    }

    /// <summary>
    /// Updates and draws its screens, over the game state's layers.
    /// </summary>
    public class GuiManager : DrawableGameComponent, IGuiManager
    {
        private readonly List<Screen> _screens = new List<Screen>();
        private SpriteBatch _spriteBatch;

        public GuiManager(Game game)
            : base(game)
        {
        }

        public void AddScreen(Screen screen)
        {
            _screens.Add(screen);
        }

        public void RemoveScreen(Screen screen)
        {
            _screens.Remove(screen);
        }

        public void Clear()
        {
            _screens.Clear();
        }

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        public override void Update(GameTime gameTime)
        {
            foreach (Screen screen in _screens.ToArray())
            {
                screen.Update(gameTime);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            _spriteBatch.Begin();
            foreach (Screen screen in _screens)
            {
                if (screen.IsVisible)
                {
                    screen.Draw(_spriteBatch);
                }
            }
            _spriteBatch.End();
        }
    }

    public abstract class Screen
    {
        private readonly List<Control> _controls = new List<Control>();
        private Button _focusedButton;

        /// <summary>
        /// Every screen here is drawn over the others and takes input only while it has focus, so
        /// the two flags change nothing.
        /// </summary>
        protected Screen(bool isModal, bool isPopup, PlayerInput playerInput)
        {
            PlayerInput = playerInput;
            IsVisible = true;
            Alpha = 1;
        }

        public event EventHandler BackButtonPressed;

        public float Alpha { get; set; }
        public bool IsVisible { get; set; }
        public bool HasFocus { get; set; }
        public PlayerInput PlayerInput { get; private set; }

        public void Add(Control control)
        {
            control.Parent = this;
            _controls.Add(control);
        }

        public void SetFocus()
        {
            HasFocus = true;
            if (_focusedButton == null)
            {
                MoveFocus(1);
            }
        }

        public void LoseFocus()
        {
            HasFocus = false;
        }

        /// <summary>
        /// While focused: up and down move between the buttons, accept clicks the focused one,
        /// back raises BackButtonPressed.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            if (!HasFocus)
            {
                return;
            }
            if (PlayerInput.IsPressed(Keys.Up, Buttons.DPadUp))
            {
                MoveFocus(-1);
            }
            else if (PlayerInput.IsPressed(Keys.Down, Buttons.DPadDown))
            {
                MoveFocus(1);
            }
            else if (PlayerInput.IsPressed(Keys.Enter, Buttons.A) && _focusedButton != null)
            {
                _focusedButton.OnClicked();
            }
            else if (PlayerInput.IsPressed(Keys.Escape, Buttons.B) && BackButtonPressed != null)
            {
                BackButtonPressed(this, EventArgs.Empty);
            }
        }

        private void MoveFocus(int step)
        {
            List<Button> buttons = _controls.OfType<Button>().ToList();
            if (buttons.Count == 0)
            {
                return;
            }
            _focusedButton = buttons[(buttons.IndexOf(_focusedButton) + step + buttons.Count) % buttons.Count];
            _focusedButton.OnFocusAcquired();
        }

        internal void Draw(SpriteBatch spriteBatch)
        {
            foreach (Control control in _controls)
            {
                control.Draw(spriteBatch, Alpha, control == _focusedButton);
            }
        }
    }

    public abstract class Control : IContentHost
    {
        public event EventHandler Clicked;

        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; protected set; }
        public float Height { get; protected set; }
        public Screen Parent { get; internal set; }

        /// <summary>
        /// Controls are drawn from their state every frame, so there is nothing to redo.
        /// </summary>
        public void Invalidate()
        {
        }

        public virtual void OnClicked()
        {
            if (Clicked != null)
            {
                Clicked(this, EventArgs.Empty);
            }
        }

        protected internal virtual void OnFocusAcquired()
        {
        }

        public virtual void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
        }

        public void UnloadContent(IContentCatalogue catalogue)
        {
        }

        internal abstract void Draw(SpriteBatch spriteBatch, float alpha, bool isFocused);
    }

    public class Label : Control
    {
        private readonly string _fontPath;
        private readonly string _text;
        private SpriteFont _font;

        public Label(string fontPath, string text)
        {
            _fontPath = fontPath;
            _text = text;
        }

        public override void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            _font = manager.Load<SpriteFont>(_fontPath);
            Vector2 size = _font.MeasureString(_text);
            Width = size.X;
            Height = size.Y;
        }

        internal override void Draw(SpriteBatch spriteBatch, float alpha, bool isFocused)
        {
            spriteBatch.DrawString(_font, _text, new Vector2(X, Y), Color.White * alpha);
        }
    }

    public class Image : Control
    {
        private readonly string _texturePath;
        private Texture2D _texture;

        public Image(string texturePath)
        {
            _texturePath = texturePath;
            Color = Color.White;
            Scale = Vector2.One;
        }

        public Color Color { get; set; }
        public Vector2 Scale { get; set; }

        public override void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            _texture = manager.Load<Texture2D>(_texturePath);
        }

        internal override void Draw(SpriteBatch spriteBatch, float alpha, bool isFocused)
        {
            spriteBatch.Draw(_texture, new Vector2(X, Y), null, Color * alpha, 0, Vector2.Zero, Scale, SpriteEffects.None, 0);
        }
    }

    public class Button : Control
    {
        public Button(string fontPath, string text)
        {
            Text = text;
            Normal = new ButtonSkin(null, fontPath);
            Selected = new ButtonSkin(null, fontPath);
            Pressed = new ButtonSkin(null, fontPath);
        }

        public string Text { get; set; }
        public ButtonSkin Normal { get; set; }
        public ButtonSkin Selected { get; set; }
        public ButtonSkin Pressed { get; set; }

        public override void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            Normal.Load(manager);
            Selected.Load(manager);
            Pressed.Load(manager);
        }

        /// <summary>
        /// The focused button is drawn with its Selected skin, the others with Normal.
        /// </summary>
        internal override void Draw(SpriteBatch spriteBatch, float alpha, bool isFocused)
        {
            ButtonSkin skin = isFocused ? Selected : Normal;
            var position = new Vector2(X, Y);
            if (skin.BackgroundTexture != null)
            {
                spriteBatch.Draw(skin.BackgroundTexture, position, Color.White * (alpha * skin.BackgroundTextureAlpha));
            }
            spriteBatch.DrawString(skin.Font, Text, position - skin.TextOffset, skin.TextColor * alpha);
        }
    }

    public class ButtonSkin
    {
        private readonly string _backgroundTexturePath;
        private readonly string _fontPath;

        public ButtonSkin(string backgroundTexturePath, string fontPath)
        {
            _backgroundTexturePath = backgroundTexturePath;
            _fontPath = fontPath;
            TextColor = Color.White;
            BackgroundTextureAlpha = 1;
        }

        public Color TextColor { get; set; }
        public float BackgroundTextureAlpha { get; set; }
        public Vector2 TextOffset { get; set; }
        public Texture2D BackgroundTexture { get; private set; }
        public SpriteFont Font { get; private set; }

        internal void Load(ContentManager manager)
        {
            if (_backgroundTexturePath != null)
            {
                BackgroundTexture = manager.Load<Texture2D>(_backgroundTexturePath);
            }
            Font = manager.Load<SpriteFont>(_fontPath);
        }
    }
}
