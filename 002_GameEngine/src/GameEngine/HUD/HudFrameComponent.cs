/*
 * Draws a resizable nine-slice frame from one texture: the corners keep their texture size, and
 * the edges and centre stretch to fill the component's size on screen. LoadContent loads the
 * texture and calls UpdateFrame, which computes a crop rectangle, size and position for each of
 * nine sprites in one SpriteElement. SetBorderSize and SetSize rebuild the layout the same way.
 * Each Update then reapplies rotation, position and colour to all nine sprites without recomputing
 * the layout.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Ex.Graphics2D;
using Xen.Graphics;

namespace GameEngine.HUD
{
    public class HudFrameComponent : HudBaseComponent
    {
        private readonly SpriteElement _sprite;
        private readonly string _textureFileName;
        /// <summary>
        /// Border as a fraction of the texture's width and height, not in pixels.
        /// </summary>
        private Vector2 _borderSize;
        private Texture2D _texture2D;

        private Vector2 _mediumPosition;
        private Point _textureSize;
        /// <summary>
        /// Border thickness in texture pixels. The same count is used as on-screen pixels, so
        /// corners are never scaled.
        /// </summary>
        private Point _offset;
        /// <summary>
        /// Frame size in screen pixels: Size times ScreenSize.
        /// </summary>
        private Point _finalSize;
        private Rectangle _textureBounds;
        private Rectangle _textureInnerBounds;

        //All the needed variables
        private Vector2 _bottomLeftSize;
        private Rectangle _textureCropTopLeft;
        private Vector2 _bottomLeftPos;

        private Vector2 _bottomSize;
        private Rectangle _bottomCrop;
        private Vector2 _bottomPos;

        private Vector2 _bottomRightSize;
        private Rectangle _bottomRightCrop;
        private Vector2 _bottomRightPos;

        private Vector2 _leftSize;
        private Rectangle _leftCrop;
        private Vector2 _leftPos;

        private Vector2 _innerSize;
        private Rectangle _innerCrop;
        private Vector2 _innerPos;

        private Vector2 _rightSize;
        private Rectangle _rightCrop;
        private Vector2 _rightPos;

        private Vector2 _topLeftSize;
        private Rectangle _topLeftCrop;
        private Vector2 _topLeftPos;

        private Vector2 _topSize;
        private Rectangle _topCrop;
        private Vector2 _topPos;

        private Vector2 _topRightSize;
        private Rectangle _topRightCrop;
        private Vector2 _topRightPos;

        private int _finalInnerWidth;
        private int _finalInnerHeight;

        private int _finalInnerTop;
        private int _finalInnerBottom;
        private int _finalInnerLeft;
        private int _finalInnerRight;

        public HudFrameComponent(Vector2 drawPosition, 
                                 float orientation,
                                 Vector2 drawSize, 
                                 AnchorPoint anchorPoint, 
                                 Vector4 color, 
                                 ContentRegister contentRegister, 
                                 string textureFileName, 
                                 Vector2 borderSize)
            : base(drawPosition, orientation, drawSize, anchorPoint, color)
        {
            _sprite = new SpriteElement();
            // Premultiplied blending, matching the colour scaling in UpdateColor.
            _sprite.AlphaBlendState = AlphaBlendState.PremodulatedAlpha;

            _textureFileName = textureFileName;

            _borderSize = borderSize;

            Position = drawPosition;

            Core.LoaderManager.SynchronousLoadContent(this, contentRegister);
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            var result = base.Update(state);

            // Reapplies the base component's orientation, position and colour every frame; only
            // UpdateFrame rebuilds the slice layout.
            UpdateOrientation();
            UpdatePosition();
            UpdateColor();

            return result;
        }

        public override void Draw(DrawState state)
        {
            _sprite.Draw(state);
        }

        public override void Dispose()
        {
            _texture2D = null;
        }

        public override void LoadContent(ContentState state)
        {
            _texture2D = state.Load<Texture2D>(_textureFileName);
            _sprite.SetTextureAndClear(_texture2D);

            UpdateFrame();
        }

        /// <summary>
        /// UpdateFrame reads _texture2D, so this method and SetSize need LoadContent to have run
        /// first.
        /// </summary>
        public void SetBorderSize(Vector2 newBorderSize)
        {
            _borderSize = newBorderSize;
            UpdateFrame();
        }

        public void SetSize(Vector2 newDrawSize)
        {
            // Sets UnscaledSize; UpdateFrame then reads the resulting Size.
            UnscaledSize = newDrawSize;
            UpdateFrame();
        }

        private void UpdateFrame()
        {
            _textureSize = new Point(_texture2D.Width, _texture2D.Height);
            // Example: a 64x64 texture with border 0.25,0.25 gives _offset 16,16 and inner bounds
            // 16,16,32,32. Size 0.5,0.25 on a 1280x720 screen gives _finalSize 640,180, an inner
            // width of 608 and height of 148, the top row at y 164 and the right column at x 624.
            _offset = new Point((int)(_borderSize.X * _texture2D.Width), (int)(_borderSize.Y * _texture2D.Height));
            _finalSize = new Point((int)(Size.X * Core.GraphicsEngine.ScreenSize.X), (int)(Size.Y * Core.GraphicsEngine.ScreenSize.Y));
            _textureBounds = _texture2D.Bounds;
            _textureInnerBounds = new Rectangle(_offset.X, _offset.Y, _textureSize.X - 2 * _offset.X, _textureSize.Y - 2 * _offset.Y);

            //pre-processing for performance
            _finalInnerWidth = _finalSize.X - (2 * _offset.X);
            _finalInnerHeight = _finalSize.Y - (2 * _offset.Y);

            // Y grows upward in this layout: the bottom row sits at 0 and the top row at
            // _finalInnerTop. The crops below read texture rows top-down, so the bottom row is cut
            // from _textureInnerBounds.Bottom.
            _finalInnerTop = _finalSize.Y - _offset.Y;
            _finalInnerBottom = _offset.Y;
            _finalInnerLeft = _offset.X;
            _finalInnerRight = _finalSize.X - _offset.X;
            
            //Bottom left
            _bottomLeftSize = new Vector2(_offset.X, _offset.Y);
            // Corner slice at its texture size, drawn at the frame origin.
            _textureCropTopLeft = new Rectangle(0, _textureInnerBounds.Bottom, _offset.X, _offset.Y);
            _bottomLeftPos = new Vector2(0, 0);

            //Bottom center
            _bottomSize = new Vector2(_finalInnerWidth, _offset.Y);
            // Each edge slice keeps the border thickness on one axis and stretches the texture's
            // inner span to the frame's inner span on the other; in the example, 32 texture pixels
            // fill 608.
            _bottomCrop = new Rectangle(_textureInnerBounds.Left, _textureInnerBounds.Bottom, _textureInnerBounds.Width, _offset.Y);
            _bottomPos = new Vector2(_finalInnerLeft, 0);

            //Bottom Right
            _bottomRightSize = new Vector2(_offset.X, _offset.Y);
            _bottomRightCrop = new Rectangle(_textureInnerBounds.Right, _textureInnerBounds.Bottom, _offset.X, _offset.Y);
            _bottomRightPos = new Vector2(_finalInnerRight, 0);

            //Left
            _leftSize = new Vector2(_offset.X, _finalInnerHeight);
            _leftCrop = new Rectangle(0, _textureInnerBounds.Top, _offset.X, _textureInnerBounds.Height);
            _leftPos = new Vector2(0, _finalInnerBottom);

            //Center
            _innerSize = new Vector2(_finalInnerWidth, _finalInnerHeight);
            // The centre stretches both ways: 32x32 texture pixels become 608x148 in the example.
            _innerCrop = new Rectangle(_textureInnerBounds.Left, _textureInnerBounds.Top, _textureInnerBounds.Width, _textureInnerBounds.Height);
            _innerPos = new Vector2(_finalInnerLeft, _finalInnerBottom);

            //Right
            _rightSize = new Vector2(_offset.X, _finalInnerHeight);
            _rightCrop = new Rectangle(_textureInnerBounds.Right, _textureInnerBounds.Top, _offset.X, _textureInnerBounds.Height);
            _rightPos = new Vector2(_finalInnerRight, _finalInnerBottom);

            //Top left
            _topLeftSize = new Vector2(_offset.X, _offset.Y);
            _topLeftCrop = new Rectangle(0, 0, _offset.X, _offset.Y);
            _topLeftPos = new Vector2(0, _finalInnerTop);

            //Top Center
            _topSize = new Vector2(_finalInnerWidth, _offset.Y);
            _topCrop = new Rectangle(_textureInnerBounds.X, _textureBounds.Top, _textureInnerBounds.Width, _offset.Y);
            _topPos = new Vector2(_finalInnerLeft, _finalInnerTop);

            //Top right
            _topRightSize = new Vector2(_offset.X, _offset.Y);
            _topRightCrop = new Rectangle(_textureInnerBounds.Right, 0, _offset.X, _offset.Y);
            _topRightPos = new Vector2(_finalInnerRight, _finalInnerTop);

            // Cleared first so a rebuild from SetSize or SetBorderSize replaces the nine sprites
            // instead of adding to them; indices 0 to 8 follow the order below.
            _sprite.ClearAllSprites();

            _sprite.AddSprite(_bottomLeftPos, _bottomLeftSize, Color, _textureCropTopLeft);
            _sprite.AddSprite(_bottomPos, _bottomSize, Color, _bottomCrop);
            _sprite.AddSprite(_bottomRightPos, _bottomRightSize, Color, _bottomRightCrop);
            _sprite.AddSprite(_leftPos, _leftSize, Color, _leftCrop);
            _sprite.AddSprite(_innerPos, _innerSize, Color, _innerCrop);
            _sprite.AddSprite(_rightPos, _rightSize, Color, _rightCrop);
            _sprite.AddSprite(_topLeftPos, _topLeftSize, Color, _topLeftCrop);
            _sprite.AddSprite(_topPos, _topSize, Color, _topCrop);
            _sprite.AddSprite(_topRightPos,_topRightSize,Color,_topRightCrop);

            // Applied at once so the rebuilt sprites get rotation, position and transparency
            // before the next Update.
            UpdateOrientation();
            UpdatePosition();
            UpdateColor();
        }

        private void UpdateOrientation()
        {
            for (int i = 0; i < _sprite.InstanceCount; i++)
            {
                // Every slice gets the same rotation value.
                _sprite.SetSpriteRotation(i, Orientation);
            }
        }

        private void UpdatePosition()
        {
            // Passes Position and Size with AnchorPoint.Center rather than the component's own
            // anchor, then multiplies the result by ScreenSize, as UpdateFrame does for Size.
            AnchorSystem.AnchorCompensation(Position, Size, AnchorPoint.Center, out _mediumPosition);
            _mediumPosition *= Core.GraphicsEngine.ScreenSize;
            _sprite.Position = _mediumPosition;
        }

        private void UpdateColor()
        {
            Vector4 realColor = Color;
            // Premultiplied alpha scales all four channels: Color 1,1,1,1 at Transparency 0.5
            // becomes 0.5,0.5,0.5,0.5.
            realColor *= Transparency; // Premultiplied Alpha

            for (int i = 0; i < _sprite.InstanceCount; i++)
            {
                _sprite.SetSpriteColour(i, ref realColor);
            }
        }
    }
}
