/*
 * Menu button with the game's own look and sounds. Normal text is white, and the Selected skin
 * adds a background texture. A click drops the parent's focus and plays a click sound. It then
 * blinks the selected text between white and dark orange, and the background alpha between 0 and
 * 1, every tenth of a second for one second, and only then runs the base click. Gaining focus
 * plays a focus sound. LoadContent loads both sounds and creates this button's playback instances,
 * and OnClicked needs those instances to exist.
 */
using Indiefreaks.Xna.Core;
using Indiefreaks.Xna.Rendering.Gui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Indiefreaks.AceOnSteroids.UI
{
    public class MenuButton : Button
    {
        private static readonly Color NormalColor = Color.White;
        private static readonly Color BlinkColor = Color.DarkOrange;
        /// <summary>
        /// Static, so all buttons share the loaded effects, but each button's LoadContent loads
        /// them again. The instances below are per button, so each button plays its own copy.
        /// </summary>
        private static SoundEffect _clickSound;
        private static SoundEffect _focusSound;
        private SoundEffectInstance _clickSoundInstance;
        private SoundEffectInstance _focusSoundInstance;

        public MenuButton(string text)
            : base("Fonts/GuiFont", text)
        {
            Selected = new ButtonSkin("Textures/UI/MenuItemBackground", "Fonts/GuiFont")
                           {
                               TextColor = NormalColor
                           };

            Normal.TextColor = NormalColor;
        }

        public override void OnClicked()
        {
            // The parent's focus is dropped at once, while the base click is delayed until the
            // blink ends.
            Parent.HasFocus = false;
            // Perform the visual effect
            _clickSoundInstance.Volume = AceOnSteroidsApplication.Volume/100f;
            _clickSoundInstance.Play();
            
            // Repeating timer. Over the one second before it is stopped, it toggles about ten
            // times.
            Timer blinkTimer = Timer.Create(0.1f,
                                            true,
                                            delegate
                                                {
                                                    Selected.TextColor = Selected.TextColor == NormalColor
                                                                             ? BlinkColor
                                                                             : NormalColor;
                                                    // Flips the background between invisible and fully
                                                    // opaque. The delayed callback below resets only the
                                                    // text color, not this alpha.
                                                    Selected.BackgroundTextureAlpha = Selected.BackgroundTextureAlpha ==
                                                                                      0
                                                                                          ? 1
                                                                                          : 0;
                                                    Invalidate();
                                                });
            // One-shot one-second delay. It stops the blink, restores the text color and only then
            // raises the base click.
            Timer.Create(1,
                         false,
                         delegate
                             {
                                 blinkTimer.Stop();
                                 Selected.TextColor = NormalColor;
                                 base.OnClicked();
                             });
        }

        public void CenterTextOnBackground()
        {
            Vector2 textSize = Normal.Font.MeasureString(Text);
            // Centres the text on the Selected background and lifts it 2 more pixels. The texture
            // Width/2 and Height/2 use integer division. For example, a 200x40 texture with text
            // measuring 100x20 gives an offset of (-50, -12). All three skins get the same offset.
            Vector2 offset = new Vector2(-(Selected.BackgroundTexture.Width/2 - textSize.X/2),
                                         (-(Selected.BackgroundTexture.Height/2 - textSize.Y/2) - 2));

            Normal.TextOffset = offset;
            Selected.TextOffset = offset;
            Pressed.TextOffset = offset;
        }

        protected override void OnFocusAcquired()
        {
            base.OnFocusAcquired();
            Invalidate();

            // Skipped until LoadContent has created the instance, so gaining focus before then
            // plays nothing.
            if (_focusSoundInstance != null)
            {
                _focusSoundInstance.Volume = AceOnSteroidsApplication.Volume/100f;
                _focusSoundInstance.Play();
            }
        }

        public override void LoadContent(IContentCatalogue catalogue, ContentManager manager)
        {
            base.LoadContent(catalogue, manager);
            _clickSound = manager.Load<SoundEffect>("Sounds/MenuButtonClick");
            // Each button gets its own non-looping instance, and its volume is set from the volume
            // setting each time it plays.
            _clickSoundInstance = _clickSound.CreateInstance();
            _clickSoundInstance.IsLooped = false;

            _focusSound = manager.Load<SoundEffect>("Sounds/MenuButtonFocus");
            _focusSoundInstance = _focusSound.CreateInstance();
            _focusSoundInstance.IsLooped = false;
        }
    }
}
