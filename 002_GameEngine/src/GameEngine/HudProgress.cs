/*
 * Shows match progress as a slowly drifting, tinted window cropped from a background texture. The
 * constructor sets up a shader element and loads content at once, and LoadContent records the
 * texture's pixel size and sets the first crop. Each Update retargets a random drift velocity,
 * eases toward it, moves the window, recomputes the crop and eases the tint toward a colour
 * blended by progress. Draw binds the shader and then draws the element.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Ex.Graphics2D;
using Xen.Graphics;
using GameEngine.Shaders;

namespace GameEngine
{
	public class HudProgress : OldHudComponent
	{
        private ShaderElement shaderElement;

        private Shaders.HudProgress shader;
        /// <summary>
        /// Pixel size of the texture, set in LoadContent; SetTextureCrop multiplies the normalized
        /// window by it to get pixels.
        /// </summary>
        private Vector2 textureSize = Vector2.Zero;

        private float timeToMove = 0;
        private Vector2 velocity = Vector2.Zero;
        private Vector2 targetVelocity = Vector2.Zero;

        /// <summary>
        /// Top-left corner of the crop window in normalized texture coordinates, starting at the
        /// centre.
        /// </summary>
        private Vector2 windowPos = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Height is 8% of the texture and width is scaled by aspect ratio, so at 16:9 the width is
        /// about 0.142.
        /// </summary>
        private Vector2 windowSize = new Vector2(.08f * 
            Core.GraphicsEngine.AspectRatio, .08f);

        private Vector4 targetColor;
        private Vector4 solvedColor = Core.GraphicsEngine.SolvedColor;
        private Vector4 unsolvedColor = Core.GraphicsEngine.UnsolvedColor;

        private Vector4 currentColor = Color.Transparent.ToVector4();

		public HudProgress(ContentRegister ContentReg)
		{
			hudState = HudState.Playing;

            shader = new Shaders.HudProgress();
            shaderElement = 
                new ShaderElement(shader, Core.GraphicsEngine.ScreenSize);

            shaderElement.AlphaBlendState = AlphaBlendState.Alpha;
            shaderElement.HorizontalAlignment = HorizontalAlignment.Right;
            shaderElement.VerticalAlignment = VerticalAlignment.Top;
            shaderElement.DrawAtMaxZDepth = true;

            useResetSpriteParameters = false;

			// Loading happens synchronously here, so the texture and crop are meant to be in place
			// before the first Update.
			Core.LoaderManager.SynchronousLoadContent(this, ContentReg);
		}

        public override void LoadContent(ContentState state)
        {
            var texture = 
                state.Load<Texture2D>("OverlayIcons/progressBackground");

            shader.Texture = texture;

            textureSize = new Vector2(texture.Width, texture.Height);

            shaderElement.SetTextureSize(texture.Width,
                texture.Height);

            SetTextureCrop();

            base.LoadContent(state);
        }

		public override void PreDraw(FrameState drawState) { }

		public override void Draw(DrawState state)
		{
            state.Shader.Set(shader);

            shaderElement.Draw(state);
		}

		public override UpdateFrequency Update(UpdateState updateState)
		{
            IsVisible = Core.SessionManager.GetCurrentActivePlayer().Options.showProgress;

            float percent = Core.ScoreEngine.progressPercent;

            if (timeToMove <= 0)
            {
                // The next retarget waits 1 second plus five times a random float.
                timeToMove = 1f + ((MyMathHelper.GetRandFloat() * 5f));

                Vector2 randVec2 = 
                    MyMathHelper.GetRandVector2();

                // The clamp keeps the speed factor between .001 and .01, so the drift stays slow.
                float randFloat = 
                    MathHelper.Clamp(MyMathHelper.GetRandFloat(), .001f, .01f);

                targetVelocity = (randVec2 * randFloat);
            }
            else
                timeToMove -= updateState.DeltaTimeSeconds;

            //fix for if it's going off the screen
            if (windowPos.X + windowSize.X > .9f && targetVelocity.X > 0)
                targetVelocity.X = -targetVelocity.X;
            else if (windowPos.X < .1f)
            {
                if (targetVelocity.X < 0)
                    targetVelocity.X = -targetVelocity.X;
            }

            if (windowPos.Y + windowSize.Y > .9f && targetVelocity.Y > 0)
                targetVelocity.Y = -targetVelocity.Y;
            else if (windowPos.Y < .1f)
            {
                if (targetVelocity.Y < 0)
                    targetVelocity.Y = -targetVelocity.Y;
            }
            
            // Eases velocity toward the target instead of jumping; at 60 fps the amount is about
            // 0.033 per frame.
            Vector2.SmoothStep(ref velocity, ref targetVelocity, 
                2f * updateState.DeltaTimeSeconds, out velocity);

            windowPos += velocity * updateState.DeltaTimeSeconds;

            SetTextureCrop();

            // Linear blend by progress: a percent of 0.25 gives a quarter solved colour and three
            // quarters unsolved colour.
            targetColor = solvedColor * percent
                + unsolvedColor * (1f - percent);

            // Outside Playing the tint fades toward transparent.
            if (Core.MatchManager.MatchState != MatchStateInfo.Playing)
                targetColor = Color.Transparent.ToVector4();

            Vector4.SmoothStep(ref currentColor, ref targetColor,
                3f * updateState.DeltaTimeSeconds, out currentColor);

            // PreStart skips the fade and forces full transparency at once.
            if (Core.MatchManager.MatchState == MatchStateInfo.PreStart)
                currentColor = Color.Transparent.ToVector4();

            shader.BaseColor = currentColor;

			return base.Update(updateState);
		}

        private void SetTextureCrop()
        {
            // Example: a window at (0.5, 0.5) on a 256×256 texture crops from pixel (128, 128);
            // the int casts truncate fractions.
            Vector2 texturePosition = windowPos * textureSize;
            Vector2 textureCrop = windowSize * textureSize;

            int x = (int)texturePosition.X;
            int y = (int)texturePosition.Y;

            int width = (int)textureCrop.X;
            int height = (int)textureCrop.Y;

            shaderElement.TextureCrop = new Rectangle(x, y, width, height);
        }
	}
}
