/*
 * Renders a fixed block of text over a background image into an offscreen render target, which
 * other code reads as a texture through GetTexture. The constructor builds the text, sizes it from
 * the low-resolution flag, and creates the target. LoadContent adds the background first and then
 * the text as the target's contents. Each PreDraw prepares the text and then renders the target.
 * Draw does nothing, because the result is only used as a texture.
 */
namespace GameEngine.Graphics.Drawables
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using Xen;
    using Xen.Camera;
    using Xen.Ex.Graphics2D;
    using Xen.Graphics;

    public class BuyGameTextureHelper : GameObjectDrawable2D
    {
        private DrawTargetTexture2D _drawTarget;
        private TexturedElement _backTexture;

        private Vector2 _drawSize;
        private Vector2 _stringScale;

        private readonly SuperSpriteText _motivationalSpeech;
        private string _buyString;

        public BuyGameTextureHelper()
        {
            // actual string
            var motivationRingMainString = "Consider unlocking the full game:";
            var motivationRingSubString = "- Puzzle together 145 interesting pictures";
            var motivationRingSubString2 = "- More than 1 hour of music from talented artists";
            var motivationRingSubString3 = "- Ingame music from your xbox media library";
            var motivationRingSubString4 = "- From easy and relaxing to challenging puzzles";
            // Low resolution adds a heading line and a longer final line. Otherwise the block
            // starts at the first bullet. In both cases lines are separated by two newlines,
            // leaving a blank line between entries.
            if (Core.GraphicsEngine.IsLowResolution)
            {
                var motivationRingSubString5 = "- Check your scores, improve your moves";
                this._buyString = motivationRingMainString + System.Environment.NewLine +
                                    System.Environment.NewLine + motivationRingSubString + System.Environment.NewLine +
                                    System.Environment.NewLine + motivationRingSubString2 + System.Environment.NewLine +
                                    System.Environment.NewLine + motivationRingSubString3 + System.Environment.NewLine +
                                    System.Environment.NewLine + motivationRingSubString4 + System.Environment.NewLine +
                                    System.Environment.NewLine + motivationRingSubString5;
            }
            else
            {
                var motivationRingSubString5 = "- Check your high scores and improve your moves";
                this._buyString = motivationRingSubString + System.Environment.NewLine +
                                    System.Environment.NewLine + motivationRingSubString2 + System.Environment.NewLine +
                                    System.Environment.NewLine + motivationRingSubString3 + System.Environment.NewLine +
                                    System.Environment.NewLine + motivationRingSubString4 + System.Environment.NewLine +
                                    System.Environment.NewLine + motivationRingSubString5;
            }

            // string size
            this._stringScale = Core.GraphicsEngine.IsLowResolution ? new Vector2(1.1f) : new Vector2(0.77f);
            // The size is used for the text box, the background element and the render target
            // alike. For example, a 1280×720 screen gives 640×360 at normal resolution and
            // 1024×576 at low resolution.
            this._drawSize = Core.GraphicsEngine.ScreenSize * (Core.GraphicsEngine.IsLowResolution ? 0.8f : 0.5f);
            
            this._motivationalSpeech = new SuperSpriteText(this._buyString, this._drawSize, Core.GameEngine.Content);
            this._motivationalSpeech.Color = Color.Black;
            this._motivationalSpeech.Anchor = AnchorPoint.TopLeft;
            this._motivationalSpeech.Position = new Vector2(0.05f, 0.95f);
            // The low-resolution scale of 1.1 is larger than the normal 0.77, which offsets the
            // smaller screen.
            this._motivationalSpeech.Scale = this._stringScale;
            
            // The target's pixel size is drawSize truncated to integers, so it matches the
            // background element's size.
            this._drawTarget = new DrawTargetTexture2D(new Camera2D(true), (int) this._drawSize.X, (int) this._drawSize.Y, SurfaceFormat.Color);
        }

        public Texture2D GetTexture()
        {
            return this._drawTarget.GetTexture();
        }
       
        /// <summary>
        /// Nothing is drawn here, because the output reaches the screen only through GetTexture.
        /// </summary>
        public override void Draw(DrawState state)
        {
        }

        public override void PreDraw(FrameState state)
        {
            // The text is prepared before the target renders it, so the same frame draws
            // up-to-date text.
            this._motivationalSpeech.PreDraw(state);
            this._drawTarget.Draw(state);
        }

        public override void LoadContent(ContentState state)
        {
            this._backTexture = new TexturedElement(state.Load<Texture2D>("MiscImages/buyGameBackground"), this._drawSize);
            // The background is added before the text, so the text is placed over it.
            this._drawTarget.Add(this._backTexture);
            
            this._drawTarget.Add(this._motivationalSpeech);
        }

        public override void Dispose()
        {
            this._backTexture = null;
            // The target field becomes null here, so GetTexture and PreDraw must not be called
            // after Dispose.
            this._drawTarget.Dispose();
            this._drawTarget = null;
        }
    }
}
