/*
 * Draws a full-screen layered background through a BackLayers shader, plus a MysticSnow effect
 * that is loaded, updated, drawn, disabled and disposed along with it. The texture is wider than
 * the screen shows, so only a screen-shaped crop is visible and the shader's Offset slides that
 * view. Offset is set as a value scaled to the part of the texture outside the crop. Each Update
 * eases the current offset toward that target and, when useAutoOffset is on, picks a new random
 * target every few seconds.
 */
using System;
using Xen.Ex.Graphics2D;
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameEngine.Shaders;

namespace GameEngine
{
    public class FancyBackground : GameObjectDrawable
    {
        private ShaderElement shaderElement;

        private Shaders.BackLayers shader;

        private float timeSinceLastChangeInOffset = 0;

        private Vector2 realImageSize;

        private Vector2 visibleImageSize;

        /// <summary>
        /// In public units a value of 1 reaches the right edge of the texture; internally the value
        /// is multiplied by offsetCompensation.
        /// </summary>
        public float Offset
        {
            get
            {
                return currentOffset / offsetCompensation;
            }
            set
            {
                targetOffset = value * offsetCompensation;
            }
        }

        public bool useAutoOffset = false;

        private float timeToChangeOffset = 5.0f;

        private float offsetCompensation = 0.0f;

        private float currentOffset = 0.0f;

        private float targetOffset = 0.0f;

        private float offsetSpeed = 2f;

        private MysticSnow mysticSnow;

        public FancyBackground(ContentRegister ContentReg)
        {
            shader = new Shaders.BackLayers();
            shaderElement = new ShaderElement(shader, Core.GraphicsEngine.ScreenSize);
            shaderElement.AlphaBlendState = AlphaBlendState.Alpha;
            shaderElement.HorizontalAlignment = HorizontalAlignment.Middle;
            shaderElement.VerticalAlignment = VerticalAlignment.Middle;
            shaderElement.DrawAtMaxZDepth = true;
            shaderElement.WriteToDepth = false;
            mysticSnow = new MysticSnow();
            Core.LoaderManager.SynchronousLoadContent(this, ContentReg);
        }

        public override void LoadContent(Xen.ContentState state)
        {
            Texture2D displayTexture = state.Load<Texture2D>("horizonTexInv");
            shader.DisplayTexture = displayTexture;
            shaderElement.SetTextureSize(displayTexture.Width, displayTexture.Height);
            realImageSize = new Vector2(displayTexture.Width, displayTexture.Height);
            // The visible width follows the screen aspect ratio at the texture's full height.
            visibleImageSize = new Vector2(displayTexture.Height * Core.GraphicsEngine.AspectRatio, displayTexture.Height);
            // This is the fraction of the width lying outside the crop. Example: a 2048x512
            // texture on a 16:9 screen gives a visible width of about 910, so compensation is
            // about 1 - 910/2048 = 0.556, and Offset 1 moves the shader offset to 0.556.
            offsetCompensation = 1 - visibleImageSize.X / realImageSize.X;
            shaderElement.TextureCrop = new System.Nullable<Rectangle>(new Rectangle(0, 0, (int)visibleImageSize.X, (int)visibleImageSize.Y));
            mysticSnow.LoadContent(state);
            base.LoadContent(state);
        }

        public override void PreDraw(Xen.FrameState state)
        {
            mysticSnow.PreDraw(state);
        }

        public override void Draw(DrawState state)
        {
            // Snow is drawn first; the background element is drawn at maximum depth and does not
            // write depth.
            mysticSnow.Draw(state);
            shaderElement.Draw(state);
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            IsVisible = true;
            shader.ColorA = Core.GraphicsEngine.ColorTheme.FancyBackColor.ToVector4();
            if (useAutoOffset)
            {
                timeSinceLastChangeInOffset += state.DeltaTimeSeconds;
                if (timeSinceLastChangeInOffset > timeToChangeOffset)
                {
                    timeSinceLastChangeInOffset = 0;
                    // The next interval is 3 seconds plus 3 times a random value; the first change
                    // waits the initial 5 seconds.
                    timeToChangeOffset = 3.0f + 3.0f * MyMathHelper.GetRandFloat();
                    Offset = MyMathHelper.GetRandFloat();
                }
            }
            // SmoothStep clamps the amount to 0..1. At 60 frames per second the amount is about
            // 0.033, which SmoothStep turns into about 0.0033. Each frame therefore covers roughly
            // a third of a percent of the remaining distance, so steps shrink as the target nears.
            currentOffset = MathHelper.SmoothStep(currentOffset, targetOffset, offsetSpeed * state.DeltaTimeSeconds);
            shader.Offset = currentOffset;
            mysticSnow.Update(state);
            return base.Update(state);
        }

        public override void Dispose()
        {
            mysticSnow.Dispose();
            base.Dispose();
        }

        public void Disable()
        {
            mysticSnow.Disable();
        }

        public void Enable()
        {
            mysticSnow.Enable();
        }
    }
}
