using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Ex.Graphics2D;

namespace GameEngine
{
    public class HudProgressBar : OldHudComponent
    {
        //sprites
        private TexturedElement progressBar;
        //parameters
        private float height = 0.02f; //carefully ajusted to the image of our progressbar
        private float maxSize = 0.85f;
        private float minSize = 0.1f;

        /// <summary>
        /// Creates a progressbar
        /// </summary>
        /// <param name="ContentReg">ContentRegister</param>
        public HudProgressBar(ContentRegister ContentReg)
        {
            //add text
            superSprite.SetText("- progress -");
            superSprite.Scale = Vector2.One * 0.6f;
            superSprite.Color = Color.Black;
            //position of text ajustments
            Vector2 position = Core.GraphicsEngine.ScreenSize;
            // Centers the text horizontally and puts it on the bottom edge.
            position.X = (position.X - superSprite.Size.X) / 2f;
            position.Y = position.Y - superSprite.Size.Y;
            superSprite.Position = position;


            //We have to draw it before the 3d scene otherwise the it does not support transparency correctly
            Core.GlobalManager.RequestPreDrawOnce(this);
            //this causes problems with the progres bar!
            useResetSpriteParameters = false;

            //request content
            Core.LoaderManager.SynchronousLoadContent(this, ContentReg);
        }

        public override void LoadContent(ContentState state)
        {
            var progressBarImage = state.Load<Texture2D>("OverlayIcons/progressBar");
            var progressBarSize = new Vector2(progressBarImage.Width, progressBarImage.Height);
            progressBar = new TexturedElement(progressBarImage, progressBarSize);
            //center, middle
            progressBar.VerticalAlignment = VerticalAlignment.Middle;
            progressBar.HorizontalAlignment = HorizontalAlignment.Center;
            //position it bellow the text
            progressBar.Position = new Vector2(0, -0.05f * Core.GraphicsEngine.ScreenSize.Y);
            //set initial percent
            progressBar.Size = new Vector2(minSize, height) * Core.GraphicsEngine.ScreenSize;
            base.LoadContent(state);
        }

        public override void Draw(DrawState drawState)
        {
            progressBar.Draw(drawState);
            base.Draw(drawState);
        }

        public override UpdateFrequency Update(UpdateState updateState)
        {
            //get actual size
            float currentsize = progressBar.Size.X/ Core.GraphicsEngine.ScreenSize.X;
            
            //select size
            float percent = Core.ScoreEngine.progressPercent; //actual position
            // Progress under minSize is raised to it, so the bar never shrinks below a visible
            // stub and avoids small jumps near zero.
            float wantedSize = percent<minSize?minSize:percent;//without so small jumps
            // Adds a slow wobble of up to ±0.05 so the bar keeps moving while progress is
            // unchanged. At percent 0.5 the wanted width swings between 0.45 and 0.55 before
            // scaling.
            wantedSize += 0.05f * (float)Math.Sin(updateState.TotalTimeSeconds);
            // Scales into the 0..maxSize screen fraction. Example: (0.5 + 0.05) * 0.85 = 0.4675 of
            // screen width.
            wantedSize *= maxSize;
                

            //interpolated values
            var s = MathHelper.SmoothStep(currentsize, wantedSize, 3 * updateState.DeltaTimeSeconds);
            
            //set size
            progressBar.Size = new Vector2(s,height) * Core.GraphicsEngine.ScreenSize;

            // The bar is shown only while a match is being played.
            if (Core.MatchManager.MatchState == MatchStateInfo.Playing)
            {
                IsVisible = true;
            }
            else
            {
                 IsVisible = false;
            }

            return base.Update(updateState);
        }
    }
}
