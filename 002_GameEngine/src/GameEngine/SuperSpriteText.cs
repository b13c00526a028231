/*
 * Draws a string by rendering it, with an optional background texture, into an offscreen texture
 * and showing that texture as one sprite that can be moved, scaled, rotated and anchored. Setters
 * and Update only raise dirty flags. PreDraw rebuilds the render target when the text, font or
 * background changes, re-renders it when the colour changes, and recomputes the sprite placement
 * every frame. Draw only draws the sprite, so PreDraw must run first each frame. All instances
 * share one Camera2D.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Camera;
using Xen.Ex.Graphics2D;
using Xen.Graphics;
using SpriteBatch = Xen.Ex.Graphics2D.SpriteBatch;
using SpriteFont = Microsoft.Xna.Framework.Graphics.SpriteFont;

namespace GameEngine
{
    public class SuperSpriteText : IDraw, IInit
    {
        /// <summary>
        /// Static: created by the first instance and reused for every render target.
        /// </summary>
        private static Camera2D _camera;

        //graphics
        private readonly TextElement _textElement;
        private DrawTargetTexture2D _drawTargetTexture2D;
        private readonly SpriteElement _spriteElement;
        private Texture2D _backgroundTexture;
        private TexturedElement _backgroundTexturedElement;
        private bool _useBackgroundTexture;
        /// <summary>
        /// Set when the existing target only needs rendering again, for example after a colour
        /// change.
        /// </summary>
        private bool _textureIsDirty;
        /// <summary>
        /// Set when the target must be rebuilt for new text, a new font or a new background; a
        /// rebuild also re-renders.
        /// </summary>
        private bool _textIsDirty;

        //placement
        public bool Normalized;
        private Vector2 _parentDrawTargetSize;
        public Vector2 ParentDrawTargetSize
        {
            get { return _parentDrawTargetSize; }
            // Non-positive sizes are ignored, but the constructor writes the field directly, so
            // the pixel-space constructor leaves it at zero.
            set { if (value.X > 0 && value.Y > 0) _parentDrawTargetSize = value; }
        }
        public Vector2 Position;
        public float Rotation;
        private Color _color;
        public Color Color
        {
            get { return _color; }
            set
            {
                // Only a real change re-renders. The constructor's White differs from the all-zero
                // default colour, so the text element always gets a colour at construction.
                if (_color != value)
                {
                    _color = value;
                    // The text element gets a premultiplied copy, while the getter still returns
                    // the plain colour.
                    _textElement.Colour = new Color(GraphicsEngine.PreMultiplyAlpha(ref _color));
                    _textureIsDirty = true;
                }
            }
        }
        private bool _sizeUnscaleIsDirty;
        private Vector2 _sizeUnscaled;
        public Vector2 Size
        {
            // The scaled size, used for anchor compensation; an unscaled 102×20 at scale 2 gives
            // 204×40.
            get { return SizeUnscaled * Scale; }
        }

        public Vector2 SizeUnscaled
        {
            get
            {
                if (_sizeUnscaleIsDirty)
                {
                    // Measured lazily with a 2% margin: a 100×20 measure gives 102×20.4, which the
                    // render target truncates to 102×20.
                    _sizeUnscaled = _textElement.Font.MeasureString(_textElement.Text.ToString()) * 1.02f;
                    _sizeUnscaleIsDirty = false;
                }
                return _sizeUnscaled;
            }
        }

        public Vector2 Scale;
        public AnchorPoint Anchor;

        //contrstructors
        public SuperSpriteText(string text, ContentRegister contentReg) : this(text, Vector2.Zero, false, contentReg)
        {
        }
        /// <summary>
        /// Passing a parent size turns on normalized positioning; the text-only constructor keeps
        /// positions in pixels.
        /// </summary>
        public SuperSpriteText(string text, Vector2 parentDrawTargetSize, ContentRegister contentReg) : this(text, parentDrawTargetSize, true,contentReg)
        {
        }

        //cache
        private Vector2 _spriteSize = Vector2.Zero;
        private Vector2 _spritePosition = Vector2.Zero;

        private SuperSpriteText(string text, Vector2 parentDrawTargetSize, bool normalize, ContentRegister contentReg)
        {
            if (_camera == null)
            {
                _camera = new Camera2D();
            }

            _textElement = new TextElement(text)
            {
                VerticalAlignment = VerticalAlignment.Centre,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            _spriteElement = new SpriteElement
            {
                AlphaBlendState = AlphaBlendState.PremodulatedAlpha
            };

            _parentDrawTargetSize = parentDrawTargetSize;
            Normalized = normalize;

            Position = Vector2.Zero;
            Rotation = 0;
            Color = Color.White;
            Scale = Vector2.One;

            _textIsDirty = true;
            _sizeUnscaleIsDirty = true;

            _useBackgroundTexture = false;
            _textureIsDirty = true;

            Anchor = AnchorPoint.BottomLeft;
            // Taken from the shared menu font; Update and PreDraw re-check it so a replaced font
            // is picked up.
            _textElement.Font = Core.MenuGraphics.spriteFont;
        }

        public void Initialise()
        {
        }

        public void UnloadContent(ContentRegister content, DrawState state)
        {
        }

        public void Dispose()
        {
            _backgroundTexture = null;
            // Only the render target is released; the caller's background texture is just
            // dereferenced, not disposed.
            if (_drawTargetTexture2D != null) _drawTargetTexture2D.Dispose();
        }

        public UpdateFrequency Update(UpdateState state)
        {
            // A font swap changes the measured size, so all three flags are raised.
            if (_textElement.Font != Core.MenuGraphics.spriteFont)
            {
                _textElement.Font = Core.MenuGraphics.spriteFont;
                _textIsDirty = true;
                _textureIsDirty = true;
                _sizeUnscaleIsDirty = true;
            }

            return UpdateFrequency.Fixed;
        }

        public void SetText(string text)
        {
            // Identical text leaves the flags alone, so callers can set text every frame without
            // forcing a rebuild.
            if (_textElement.Text.ToString() != text)
            {
                _textElement.Text.SetText(text);
                _textIsDirty = true;
                _sizeUnscaleIsDirty = true;
            }
        }

        public void SetBackgroundTexture(ref Texture2D backgroundTexture)
        {
            // The ref parameter is only read. Setting the same texture again does nothing; a new
            // one forces a rebuild so it becomes part of the target.
            if (_backgroundTexture != backgroundTexture)
            {
                _backgroundTexture = backgroundTexture;
                _textIsDirty = true;
                _useBackgroundTexture = true;
            }
        }

        public void RemoveBackgroundTexture()
        {   
            _useBackgroundTexture = false;
            _backgroundTexture = null;   
            // Always forces a rebuild, even when no background was set.
            _textIsDirty = true;
        }

        public void PreDraw(FrameState state)
        {
            //if the font has been recreated inbetween
            if (_textElement.Font != Core.MenuGraphics.spriteFont)
            {
                _textElement.Font = Core.MenuGraphics.spriteFont;
                _textIsDirty = true;
                _sizeUnscaleIsDirty = true;
            }

            //when text is changed, the drawtarget is recreated.
            if (_textIsDirty)
            {
                //weird dx9 bug needs the text moving ever so slightly to be snug with the allocated space.
                _textElement.Position = _textElement.Font.Spacing >= 1 ? new Vector2(_textElement.Font.Spacing, 0) : new Vector2(1, 0);

                // The old target is disposed before a new one is created at the new truncated
                // size.
                if (_drawTargetTexture2D != null)
                {
                    _drawTargetTexture2D.Dispose();
                }

                _drawTargetTexture2D = new DrawTargetTexture2D(_camera, (int)SizeUnscaled.X, (int)SizeUnscaled.Y);
                _drawTargetTexture2D.ClearBuffer.ClearColourEnabled = true;
                _drawTargetTexture2D.ClearBuffer.ClearColour = Color.Transparent;

                if (_useBackgroundTexture)
                {
                    _backgroundTexturedElement = new TexturedElement(_backgroundTexture, SizeUnscaled)
                    {
                        AlphaBlendState = AlphaBlendState.Alpha
                    };
                    // Added before the text so the text renders on top of the background.
                    _drawTargetTexture2D.Add(_backgroundTexturedElement);                  
                }               

                _drawTargetTexture2D.Add(_textElement);
                _textureIsDirty = true;
                _textIsDirty = false;
            }

            if (_textureIsDirty)
            {
                // Renders into the target now, then resets the sprite element to that texture with
                // a single sprite at index 0, which the placement below updates.
                _drawTargetTexture2D.Draw(state);

                _spriteElement.SetTextureAndClear(_drawTargetTexture2D.GetTexture(state));
                _spriteElement.AddSprite(Vector2.Zero, SizeUnscaled);

                _textureIsDirty = false;
            }

            // Placement is recomputed every frame, so changes to Position, Scale, Rotation or
            // Anchor need no flag.
            _spriteSize.X = Scale.X * SizeUnscaled.X;
            _spriteSize.Y = Scale.Y * SizeUnscaled.Y;

            //get the position offest from the given anchor point.
            if (Normalized)
            {
                // Normalized positions are fractions of the parent size: (0.5, 0.25) in 1280×720
                // gives (640, 180).
                _spritePosition.X = Position.X*_parentDrawTargetSize.X;
                _spritePosition.Y = Position.Y * _parentDrawTargetSize.Y;
            }
            else
            {
                _spritePosition.X = Position.X;
                _spritePosition.Y = Position.Y;
            }
            // Adjusted for Anchor, Rotation and the scaled Size, with BottomLeft as the default
            // anchor set in the constructor.
            AnchorSystem.AnchorCompensation(_spritePosition,  Rotation, Size, Anchor, out _spritePosition);

            //rotate about the top left corner
            _spriteElement.SetSpriteRotation(0, -Rotation);
            _spriteElement.SetSprite(0, ref _spritePosition, ref _spriteSize);                
        }

        public void Draw(DrawState state)
        {
            _spriteElement.Draw(state);
        }

        public bool CullTest(ICuller culler)
        {
            // Always true, so the text is never culled.
            return true;
        }
    }
}
