/*
 * Holds the settings for one HUD announcement. Each setting either follows a default derived from
 * the announce type or uses a value the caller assigned. A getter returns the default while its
 * auto flag is true: a switch on _announceType supplies the layout and timing values, and the
 * current theme under Core.GraphicsEngine supplies the colors. Assigning a property stores the
 * value and clears its flag for good, because nothing sets a flag back to true. Defaults are
 * recomputed on every read, so changing AnnounceType later moves every setting that was never
 * assigned, while assigned settings stay fixed.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameEngine.GlobalComponents
{
    public class HudAnnounceConfig
    {
        #region Fields

        /// <summary>
        /// Every auto flag starts true and is cleared only by its matching setter, so a new
        /// instance reports pure type and theme defaults until something is assigned.
        /// </summary>
        private bool _autoAnchorPoint = true;
        private bool _autoText = true;
        private bool _autoType = true;
        private bool _autoPosition = true;
        private bool _autoFadeInTime = true;
        private bool _autoAnnounceTime = true;
        private bool _autoFadeOutTime = true;
        private bool _autoTextColor = true;
        private bool _autoStripeColor = true;
        private bool _autoIconColor = true;
        /// <summary>
        /// Plain public field with no auto flag; no getter in this class reads or derives it.
        /// </summary>
        public String ExtraHudText;

        /// <summary>
        /// The backing values below are read only after the matching flag is cleared, so their
        /// initial default values, such as a zero vector or a default color, never reach a caller
        /// through the derived properties.
        /// </summary>
        AnchorPoint _anchorPoint;
        String _announceText;
        AnnounceType _announceType;
        Vector2 _position;
        float _fadeInTime;
        float _announceTime;
        float _fadeOutTime;
        Color _textColor;
        Color _stripeColor;
        Color _iconColor;

        #endregion Fields

        #region Private Methods

        /// <summary>
        /// Image, both Music types and ImageAndScore anchor Right; the three Misc types and Stats
        /// anchor Left. The initial Left is always overwritten by a case or abandoned by the throw.
        /// </summary>
        private AnchorPoint GetAnnounceAnchorPoint()
        {
            AnchorPoint anchorPoint = AnchorPoint.Left;
            switch (_announceType)
            {
                case AnnounceType.Image:
                    anchorPoint = AnchorPoint.Right;
                    break;
                case AnnounceType.Misc:
                    anchorPoint = AnchorPoint.Left;
                    break;
                case AnnounceType.MiscCenterLeft:
                    anchorPoint = AnchorPoint.Left;
                    break;
                case AnnounceType.MiscBottomLeft:
                    anchorPoint = AnchorPoint.Left;
                    break;
                case AnnounceType.Stats:
                    anchorPoint = AnchorPoint.Left;
                    break;
                case AnnounceType.MusicWithComments:
                    anchorPoint = AnchorPoint.Right;
                    break;
                case AnnounceType.Music:
                    anchorPoint = AnchorPoint.Right;
                    break;
                case AnnounceType.ImageAndScore:
                    anchorPoint = AnchorPoint.Right;
                    break;
                default:
                    // The throw happens when the property is read, not when the type is assigned,
                    // so an unlisted type is only caught at that later read.
                    throw new Exception("default reached");
            }

            return anchorPoint;
        }

        /// <summary>
        /// Stats has the quickest fade-in at 0.6, and ImageAndScore the slowest at 1.875. For
        /// Image, the default fade-in, hold and fade-out sum to 1.25 + 5.0 + 1.25 = 7.5.
        /// </summary>
        private float GetAnnounceFadeInTime()
        {
            float fadeInTime = 0.0f;
            switch (_announceType)
            {
                case AnnounceType.Image:
                    fadeInTime = 1.25f;
                    break;
                case AnnounceType.Misc:
                    fadeInTime = 1.25f;
                    break;
                case AnnounceType.MiscCenterLeft:
                    fadeInTime = 1.25f;
                    break;
                case AnnounceType.MiscBottomLeft:
                    fadeInTime = 1.25f;
                    break;
                case AnnounceType.Stats:
                    fadeInTime = 0.6f;
                    break;
                case AnnounceType.MusicWithComments:
                    fadeInTime = 1.125f;
                    break;
                case AnnounceType.Music:
                    fadeInTime = 1.125f;
                    break;
                case AnnounceType.ImageAndScore:
                    fadeInTime = 1.875f;
                    break;
                default:
                    throw new Exception("default reached");
            }

            return fadeInTime;
        }

        /// <summary>
        /// The hold value uses the same unit as the fade values. Stats is the outlier: every other
        /// type holds for 4.5 to 7.5, while Stats holds for 36000.
        /// </summary>
        private float GetAnnounceTime()
        {
            float announceTime = 0.0f;
            switch (_announceType)
            {
                case AnnounceType.Image:
                    announceTime = 5.0f;
                    break;
                case AnnounceType.Misc:
                    announceTime = 5.0f;
                    break;
                case AnnounceType.MiscCenterLeft:
                    announceTime = 5.0f;
                    break;
                case AnnounceType.MiscBottomLeft:
                    announceTime = 5.0f;
                    break;
                case AnnounceType.Stats:
                    // Assigning AnnounceTime replaces this value, which is the only way to give a
                    // Stats announcement a short hold while keeping the other Stats defaults.
                    announceTime = 36000f;//10 hours
                    break;
                case AnnounceType.MusicWithComments:
                    announceTime = 4.5f;
                    break;
                case AnnounceType.Music:
                    announceTime = 4.5f;
                    break;
                case AnnounceType.ImageAndScore:
                    announceTime = 7.5f;
                    break;
                default:
                    throw new Exception("default reached");
            }

            return announceTime;
        }

        /// <summary>
        /// The fade-out mirrors the fade-in for every type except Stats, which fades out more
        /// slowly (0.9) than it fades in (0.6). For example, ImageAndScore totals 1.875 + 7.5 +
        /// 1.875 = 11.25.
        /// </summary>
        private float GetAnnounceFadeOutTime()
        {
            float fadeOutTime = 0.0f;
            switch (_announceType)
            {
                case AnnounceType.Image:
                    fadeOutTime = 1.25f;
                    break;
                case AnnounceType.Misc:
                    fadeOutTime = 1.25f;
                    break;
                case AnnounceType.MiscCenterLeft:
                    fadeOutTime = 1.25f;
                    break;
                case AnnounceType.MiscBottomLeft:
                    fadeOutTime = 1.25f;
                    break;
                case AnnounceType.Stats:
                    fadeOutTime = 0.9f;
                    break;
                case AnnounceType.MusicWithComments:
                    fadeOutTime = 1.125f;
                    break;
                case AnnounceType.Music:
                    fadeOutTime = 1.125f;
                    break;
                case AnnounceType.ImageAndScore:
                    fadeOutTime = 1.875f;
                    break;
                default:
                    throw new Exception("default reached");
            }

            return fadeOutTime;
        }

        /// <summary>
        /// Every default is a pair of values between 0 and 1; how the caller maps them onto the
        /// screen is not decided here. MiscBottomLeft and Stats share (.08, .15), and both Music
        /// types share (.85, .37).
        /// </summary>
        private Vector2 GetAnnouncePosition()
        {
            Vector2 vector = Vector2.Zero;
            switch (_announceType)
            {
                case AnnounceType.Image:
                    vector = new Vector2(.85f, .15f);
                    break;
                case AnnounceType.Misc:
                    vector = new Vector2(.62f, .84f);
                    break;
                case AnnounceType.MiscCenterLeft:
                    vector = new Vector2(.08f, .65f);
                    break;
                case AnnounceType.MiscBottomLeft:
                    vector = new Vector2(.08f, .15f);
                    break;
                case AnnounceType.Stats:
                    vector = new Vector2(.08f, .15f);
                    break;
                case AnnounceType.MusicWithComments:
                    vector = new Vector2(.85f, .37f);
                    break;
                case AnnounceType.Music:
                    vector = new Vector2(.85f, .37f);
                    break;
                case AnnounceType.ImageAndScore:
                    vector = new Vector2(.1f, .15f);
                    break;
                default:
                    throw new Exception("default reached");
            }

            return vector;
        }

        /// <summary>
        /// Builds a content path by appending a name to the "OverlayIcons/" prefix. For example,
        /// MusicWithComments yields "OverlayIcons/dualInfoBar". The stripe name does not track the
        /// anchor: Misc anchors Left but gets rightInfoBar.
        /// </summary>
        private String GetTransparencyImageByAnnounceType()
        {
            String transImage = "OverlayIcons/";
            switch (_announceType)
            {
                case AnnounceType.Image:
                    transImage += "rightInfoBar";
                    break;
                case AnnounceType.Misc:
                    transImage += "rightInfoBar";
                    break;
                case AnnounceType.MiscCenterLeft:
                    transImage += "leftInfoBar";
                    break;
                case AnnounceType.MiscBottomLeft:
                    transImage += "leftInfoBar";
                    break;
                case AnnounceType.Stats:
                    transImage += "leftInfoBar";
                    break;
                case AnnounceType.MusicWithComments:
                    transImage += "dualInfoBar";
                    break;
                case AnnounceType.Music:
                    transImage += "rightInfoBar";
                    break;
                case AnnounceType.ImageAndScore:
                    transImage += "dualInfoBar";
                    break;
                default:
                    throw new Exception("default reached");
            }

            return transImage;
        }

        /// <summary>
        /// Uses the same prefix as the stripe path. For example, Stats yields
        /// "OverlayIcons/stats_icon", and all three Misc variants share misc_icon.
        /// </summary>
        private String GetIconNameByAnnounceType()
        {
            String transImage = "OverlayIcons/";
            switch (_announceType)
            {
                case AnnounceType.Image:
                    transImage += "image_icon";
                    break;
                case AnnounceType.MusicWithComments:
                    transImage += "music_icon";
                    break;
                case AnnounceType.Music:
                    transImage += "music_icon";
                    break;
                case AnnounceType.Stats:
                    transImage += "stats_icon";
                    break;
                case AnnounceType.Misc:
                    transImage += "misc_icon";
                    break;
                case AnnounceType.MiscCenterLeft:
                    transImage += "misc_icon";
                    break;
                case AnnounceType.MiscBottomLeft:
                    transImage += "misc_icon";
                    break;
                case AnnounceType.ImageAndScore:
                    transImage += "image_icon";
                    break;
                default:
                    throw new Exception("default reached");
            }

            return transImage;
        }

        #endregion Private Methods

        #region Properties

        /// <summary>
        /// This getter and setter pattern repeats for every overridable property: the getter picks
        /// either the derived default or the stored value by checking the flag, and the setter
        /// stores the value and then clears the flag.
        /// </summary>
        public AnchorPoint AnchorPoint
        {
            get
            {
                return _autoAnchorPoint ? GetAnnounceAnchorPoint() : _anchorPoint;
            }
            set
            {
                _anchorPoint = value;
                _autoAnchorPoint = false;
            }
        }
        /// <summary>
        /// Text has no derived default, so the getter returns the stored text as is, which is null
        /// until something assigns it.
        /// </summary>
        public String AnnounceText
        {
            get
            {
                return _announceText;
            }
            set
            {
                _announceText = value;
                _autoText = false;
            }
        }
        /// <summary>
        /// Every derived getter switches on this value. Changing it alters the next read of each
        /// setting whose flag is still set. The order in which callers assign this and the other
        /// settings does not matter, because defaults are resolved only when read.
        /// </summary>
        public AnnounceType AnnounceType
        {
            get
            {
                return _announceType;
            }
            set
            {
                _announceType = value;
                _autoType = false;
            }
        }
        /// <summary>
        /// Once assigned, the stored vector is returned even if AnnounceType changes afterwards.
        /// </summary>
        public Vector2 Position
        {
            get
            {
                return _autoPosition ? GetAnnouncePosition() : _position;
            }
            set
            {
                _position = value;
                _autoPosition = false;
            }
        }
        /// <summary>
        /// A caller may override any single timing while the other two keep following the type.
        /// </summary>
        public float FadeInTime
        {
            get
            {
                return _autoFadeInTime ? GetAnnounceFadeInTime() : _fadeInTime;
            }
            set
            {
                _fadeInTime = value;
                _autoFadeInTime = false;
            }
        }
        /// <summary>
        /// Overriding the hold leaves both fades on their type defaults unless those are assigned
        /// too.
        /// </summary>
        public float AnnounceTime
        {
            get
            {
                return _autoAnnounceTime ? GetAnnounceTime() : _announceTime;
            }
            set
            {
                _announceTime = value;
                _autoAnnounceTime = false;
            }
        }
        /// <summary>
        /// Reads the fade-out default through its own switch, so the fade-out can differ from the
        /// fade-in, as it does for Stats.
        /// </summary>
        public float FadeOutTime
        {
            get
            {
                return _autoFadeOutTime ? GetAnnounceFadeOutTime() : _fadeOutTime;
            }
            set
            {
                _fadeOutTime = value;
                _autoFadeOutTime = false;
            }
        }
        public Color TextColor
        {
            get
            {
                // The theme is consulted on every read while the flag is set, so a theme change
                // shows up in later reads until a color is assigned.
                return _autoTextColor ? Core.GraphicsEngine.ColorTheme.HudAnnounceTextColor : _textColor;
            }
            set
            {
                _textColor = value;
                _autoTextColor = false;
            }
        }
        public Color StripeColor
        {
            get
            {
                // Follows the same theme lookup as TextColor, but through its own flag, so the
                // stripe can be pinned while the text still follows the theme.
                return _autoStripeColor ? Core.GraphicsEngine.ColorTheme.HudAnnounceStripeColor : _stripeColor;
            }
            set
            {
                _stripeColor = value;
                _autoStripeColor = false;
            }
        }
        public Color IconColor
        {
            get
            {
                // The icon color is likewise independent; assigning TextColor or StripeColor
                // leaves this one on the theme.
                return _autoIconColor ? Core.GraphicsEngine.ColorTheme.HudAnnounceIconColor : _iconColor;
            }
            set
            {
                _iconColor = value;
                _autoIconColor = false;
            }
        }

        /// <summary>
        /// This property has no setter, so the stripe path can only change through AnnounceType.
        /// </summary>
        public String StripeName
        {
            get
            {
                return GetTransparencyImageByAnnounceType();
            }
        }

        /// <summary>
        /// Like StripeName, the icon path is computed fresh on every read and cannot be overridden
        /// apart from the type.
        /// </summary>
        public String IconName
        {
            get
            {
                return GetIconNameByAnnounceType();
            }
        }

        #endregion Properties
    }
}
