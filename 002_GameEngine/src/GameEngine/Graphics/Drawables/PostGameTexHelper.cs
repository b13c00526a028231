/*
 * Renders one left-anchored black text line over a background image into an offscreen texture,
 * sized and scaled the same way as the controller layout texture. SetText changes the text and
 * asks the global manager for a single pre-draw, in which the sprite is prepared and the target
 * rendered. Callers read the result through GetTexture.
 */
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xen.Camera;
using Microsoft.Xna.Framework.Graphics;
using Xen.Ex.Graphics2D;
using Xen.Ex.Graphics;

namespace GameEngine.Graphics.Drawables
{
    public class PostGameTexHelper : GameObjectDrawable2D
    {
        private DrawTargetTexture2D _drawTarget;
        private TexturedElement _backTexture;
        private Vector2 _textPos = new Vector2(0.2f, 0.5f);
        private AnchorPoint _textAnchor = AnchorPoint.Left;
        private Vector2 _drawSize;
        private Vector2 _stringScale;
        private SuperSpriteText _textSprite;

        public PostGameTexHelper()
        {
            // set scales according to output device
            _stringScale = Core.GraphicsEngine.IsLowResolution ? new Vector2(.94f) : new Vector2(.72f);

            // create draw target to render text to texture
            _drawSize = Core.GraphicsEngine.ScreenSize * (Core.GraphicsEngine.IsLowResolution ? .8f : .50f);

            // The text starts as a single space until SetText is called.
            _textSprite = new SuperSpriteText(" ", _drawSize, Core.GameEngine.Content);
            _textSprite.Color = Color.Black;
            _textSprite.Anchor = _textAnchor;
            _textSprite.Position = _textPos;
            _textSprite.Scale = _stringScale;

            _drawTarget =
                new DrawTargetTexture2D(new Xen.Camera.Camera2D(true),
                                        (int)_drawSize.X,
                                        (int)_drawSize.Y,
                                        SurfaceFormat.Color,
                                        DepthFormat.None,
                                        true,
                                        PreferredMultiSampleLevel.None);
        }

        /// <summary>
        /// The texture keeps the old text until the requested pre-draw has run.
        /// </summary>
        public void SetText(string text)
        {
            _textSprite.SetText(text);
            Core.GlobalManager.RequestPreDrawOnce(this);                
        }

        public Texture2D GetTexture()
        {
            return _drawTarget.GetTexture();
        }

        public override void Draw(DrawState state)
        { }

        public override void PreDraw(FrameState state)
        {            
            _textSprite.PreDraw(state);

            _drawTarget.Draw(state);
        }

        /// <summary>
        /// The background goes in before the text sprite, so the text follows it in the target.
        /// </summary>
        public override void LoadContent(ContentState state)
        {
            _backTexture = new TexturedElement(state.Load<Texture2D>("MiscImages/buyGameBackground"),
                                               _drawSize);

            _drawTarget.Add(_backTexture);
            _drawTarget.Add(_textSprite);            
        }

        /// <summary>
        /// Disposes and nulls the target; GetTexture after this would hit null.
        /// </summary>
        public override void Dispose()
        {
            _backTexture = null;

            _drawTarget.Dispose();
            _drawTarget = null;
        }
    }
}
