/*
 * Keeps six UI colors, each as a current and a target value, and eases each current value toward
 * its target on every Update. Property setters, SetTheme and SetThemeBaseColor only write targets,
 * so getters return the old color until later Update calls blend it in. SetTheme picks preset
 * targets for the back color and the menu chip border. SetThemeBaseColor takes the back color as
 * given and derives a darker border from it. CurrentTheme holds whichever theme the last of those
 * two calls chose.
 */
namespace GameEngine
{
    using Microsoft.Xna.Framework;

    using Xen;

    public class ColorTheme : IUpdate
    {
        /// <summary>
        /// Per-frame blend fraction is this times the frame's seconds: at 60 Hz that is 4 × 0.0167
        /// ≈ 0.067, so each Update closes about 6.7% of the remaining gap to the target.
        /// </summary>
        public float ThemeColorShiftSpeed = 4;

        /// <summary>
        /// Holds the enum's default value until SetTheme or SetThemeBaseColor is called.
        /// </summary>
        private MediaTheme _currentTheme;
        public MediaTheme CurrentTheme
        {
            get
            {
                return this._currentTheme;
            }
        }

        private Color _currentMenuChipBorderColor = Color.WhiteSmoke;

        private Color _targetMenuChipBorderColor = Color.WhiteSmoke;

        /// <summary>
        /// Reads give the eased current color, but writes only move the target, so a value read
        /// straight after a write still returns the previous color.
        /// </summary>
        public Color MenuChipBorderColor
        {
            get
            {
                return this._currentMenuChipBorderColor;
            }

            set
            {
                this._targetMenuChipBorderColor = value;
            }
        }

        private Color _currentMenuSelectionChipColor = Color.CornflowerBlue;

        private Color _targetMenuSelectionChipColor = Color.CornflowerBlue;

        public Color MenuSelectionChipColor
        {
            get
            {
                return this._currentMenuSelectionChipColor;
            }

            set
            {
                this._targetMenuSelectionChipColor = value;
            }
        }

        private Color _currentHudAnnounceTextColor = Color.LightGray;

        private Color _targetHudAnnounceTextColor = Color.LightGray;

        public Color HudAnnounceTextColor
        {
            get
            {
                return this._currentHudAnnounceTextColor;
            }

            set
            {
                this._targetHudAnnounceTextColor = value;
            }
        }

        private Color _currentHudAnnounceStripeColor = Color.CornflowerBlue;

        /// <summary>
        /// Starts different from the current value, so the stripe fades from CornflowerBlue to this
        /// translucent blue (alpha 0.85) during the first Updates even if nothing sets it.
        /// </summary>
        private Color _targetHudAnnounceStripeColor = new Color(new Vector4(0.22f, 0.33f, 0.52f, 0.85f));

        public Color HudAnnounceStripeColor
        {
            get
            {
                return this._currentHudAnnounceStripeColor;
            }

            set
            {
                this._targetHudAnnounceStripeColor = value;
            }
        }

        private Color _currentHudAnnounceIconColor = Color.LightGray;

        /// <summary>
        /// Differs from the current LightGray in the same way, so the icon brightens toward White
        /// on its own after start-up.
        /// </summary>
        private Color _targetHudAnnounceIconColor = Color.White;

        public Color HudAnnounceIconColor
        {
            get
            {
                return this._currentHudAnnounceIconColor;
            }

            set
            {
                this._targetHudAnnounceIconColor = value;
            }
        }

        /// <summary>
        /// Both values are Transparent, so the back color stays invisible until a theme or the
        /// setter gives it a target.
        /// </summary>
        private Color _currentfancyBackColor = Color.Transparent;
        private Color _targetfancyBackColor = Color.Transparent;

        public Color FancyBackColor
        {
            get
            {
                return this._currentfancyBackColor;
            }

            set
            {
                this._targetfancyBackColor = value;
            }
        }

        /// <summary>
        /// All six colors use the same fraction. For example, a channel at 0 with target 255 moves
        /// to about 17 on the first 60 Hz frame, then to about 33 on the next, slowing as the gap
        /// shrinks.
        /// </summary>
        public UpdateFrequency Update(UpdateState state)
        {
            this._currentMenuChipBorderColor = Color.Lerp(
                this._currentMenuChipBorderColor, this._targetMenuChipBorderColor, this.ThemeColorShiftSpeed * state.DeltaTimeSeconds);
            this._currentMenuSelectionChipColor = Color.Lerp(
                this._currentMenuSelectionChipColor, this._targetMenuSelectionChipColor, this.ThemeColorShiftSpeed * state.DeltaTimeSeconds);
            this._currentHudAnnounceTextColor = Color.Lerp(
                this._currentHudAnnounceTextColor, this._targetHudAnnounceTextColor, this.ThemeColorShiftSpeed * state.DeltaTimeSeconds);
            this._currentHudAnnounceStripeColor = Color.Lerp(
                this._currentHudAnnounceStripeColor, this._targetHudAnnounceStripeColor, this.ThemeColorShiftSpeed * state.DeltaTimeSeconds);
            this._currentHudAnnounceIconColor = Color.Lerp(
                this._currentHudAnnounceIconColor, this._targetHudAnnounceIconColor, this.ThemeColorShiftSpeed * state.DeltaTimeSeconds);
            this._currentfancyBackColor = Color.Lerp(
                this._currentfancyBackColor, this._targetfancyBackColor, this.ThemeColorShiftSpeed * state.DeltaTimeSeconds);

            return UpdateFrequency.FullUpdate60hz;
        }

        /// <summary>
        /// Only the border target changes. A theme not listed leaves the previous target in place.
        /// Abstract and Landscapes share one preset, and the Random color uses the three-argument
        /// constructor, which gives an opaque color.
        /// </summary>
        private void ThemedMenuChipBorderColor(MediaTheme theme)
        {
            switch (theme)
            {
                case MediaTheme.Urban:
                    this._targetMenuChipBorderColor = new Color(129, 154, 171, 255);
                    break;
                case MediaTheme.Nature:
                    this._targetMenuChipBorderColor = new Color(154, 204, 106, 255);
                    break;
                case MediaTheme.Abstract:
                    this._targetMenuChipBorderColor = new Color(138, 181, 155, 255);
                    break;
                case MediaTheme.Flowers:
                    this._targetMenuChipBorderColor = new Color(204, 148, 82, 255);
                    break;
                case MediaTheme.Landscapes:
                    this._targetMenuChipBorderColor = new Color(138, 181, 155, 255);
                    break;
                case MediaTheme.Random:
                    //// Grey
                    this._targetMenuChipBorderColor = new Color(130, 143, 148);
                    break;
                case MediaTheme.Own:
                    //// Grey
                    this._targetMenuChipBorderColor = new Color(173, 173, 173, 255);
                    break;
            }
        }

        /// <summary>
        /// For most themes these back colors are about 1.25–1.33 times the matching border presets
        /// per channel. This matches the 0.75 darkening that SetThemeBaseColor applies.
        /// </summary>
        private void ThemedFancyBackColor(MediaTheme theme)
        {
            switch (theme)
            {
                case MediaTheme.Urban:
                    this._targetfancyBackColor = new Color(168, 200, 222, 255);
                    break;
                case MediaTheme.Nature:
                    this._targetfancyBackColor = new Color(193, 255, 133, 255);
                    break;
                case MediaTheme.Abstract:
                    this._targetfancyBackColor = new Color(177, 232, 199, 255);
                    break;
                case MediaTheme.Flowers:
                    this._targetfancyBackColor = new Color(255, 185, 102, 255);
                    break;
                case MediaTheme.Landscapes:
                    this._targetfancyBackColor = new Color(177, 232, 199, 255);
                    break;
                case MediaTheme.Own:
                    this._targetfancyBackColor = Color.AliceBlue;
                    break;
                case MediaTheme.Random:
                    //// Grey
                    this._targetfancyBackColor = new Color(174, 191, 198);
                    break;
            }
        }

        /// <summary>
        /// Switches the theme to Own and sets targets only, so the change fades in over later
        /// Updates. Other colors keep their targets.
        /// </summary>
        public void SetThemeBaseColor(Color themeBaseColor)
        {
            this._currentTheme = MediaTheme.Own;
            this._targetfancyBackColor = themeBaseColor;
            // Scales RGB in the 0–1 vector space and keeps alpha with the factor 1. For example,
            // (200,100,40,255) becomes about (150,75,30,255).
            this._targetMenuChipBorderColor = new Color((themeBaseColor.ToVector4()) * new Vector4(0.75f, 0.75f, 0.75f, 1));
        }

        /// <summary>
        /// Only the back color and chip border targets are themed. Menu selection and HUD colors
        /// keep their current targets.
        /// </summary>
        public void SetTheme(MediaTheme theme)
        {
            this._currentTheme = theme;
            this.ThemedFancyBackColor(theme);
            this.ThemedMenuChipBorderColor(theme);
        }
    }
}
