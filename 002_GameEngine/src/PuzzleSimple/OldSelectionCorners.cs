/*
 * Draws the selection frame as cube corners that ease toward a target position, size and color
 * each frame. setSelectionSize computes a target size spanning a block of chips plus padding.
 * setTargetPosition shifts a position to the center of that block using the stored selection size,
 * so it relies on setSelectionSize having run. Update eases color, then position, then size,
 * before the base update. The color blends the solved and unsolved targets by score progress, and
 * isEnable moves those targets to transparent or back to the defaults.
 */
using System;
using Xen;
using Microsoft.Xna.Framework;
using GameEngine;

namespace PuzzleSimple
{
    public class OldSelectionCorners : CubeCorners
    {
        /// <summary>
        /// At 60 Hz this gives a color interpolation amount of 0.15 per frame.
        /// </summary>
        static float colorFadeSpeed = 9;

        private Vector4 targetSolvedColor;
        private Vector4 targetUnsolvedColor;

        private float shinnyAlpha = 1;
        private float shinnyAlphaTarget = 1;

        private Vector4 currentColor;

        private Vector3 targetPosition;

        public Vector4 defaultSolvedColor = Core.GraphicsEngine.SolvedColor;
        public Vector4 defaultUnsolvedColor = Core.GraphicsEngine.UnsolvedColor;

        private Vector3 defaultSize;
        private Vector3 targetSize;
        private float extraChipSizePercent;
        private Vector3 oldSize;

        private bool _isEnable = true;

        private Point SelectionSize;
        public bool isEnable
        {
            get
            {
                return _isEnable;
            }
            set
            {
                _isEnable = value;
                if (_isEnable)
                {
                    FadeIn();
                }
                else
                {
                    FadeOut();
                }
            }
        }

        private void FadeOut()
        {
            targetSolvedColor = Color.Transparent.ToVector4();
            targetUnsolvedColor = Color.Transparent.ToVector4();
            shinnyAlphaTarget = 0;
        }

        private void FadeIn()
        {
            targetSolvedColor = defaultSolvedColor;
            targetUnsolvedColor = defaultUnsolvedColor;
            shinnyAlphaTarget = 1;
        }

        public OldSelectionCorners(Vector3 defaultSize, float extraChipSizePercent)
            : base(defaultSize, Core.GameEngine.Content)
        {
            this.extraChipSizePercent = extraChipSizePercent;

            Scale = defaultSize;
            this.defaultSize = defaultSize;
            targetSize = defaultSize;
            oldSize = defaultSize;


            DepthTestEnabled = false;
            AlphaEnabled = true;



            currentColor = Color.Transparent.ToVector4();
            targetSolvedColor = Color.Transparent.ToVector4();

            // The corners start disabled and already transparent, so they only fade in once
            // enabled.
            isEnable = false;

        }
        public override UpdateFrequency Update(UpdateState state)
        {
            updateColor(state);
            superUpdatePosition(state);
            updateSize(state);
            return base.Update(state);
        }
        public void setTargetPosition(Vector3 targetPosition_)
        {
            // For a 3x2 selection with default size (1,1) and padding (0.1,0.1), half is (1,0.5,0)
            // and the offset is (1.1,-0.55,0). The given position is the top-left chip, and rows
            // extend down -Y.
            Vector3 halfSelectionSize = new Vector3(SelectionSize.X - 1, SelectionSize.Y - 1, 0) / 2;
            Vector3 centerOffset = Vector3.Zero;
            centerOffset.X = (defaultSize.X + Grid.chipPadding.X) * halfSelectionSize.X;
            centerOffset.Y = -(defaultSize.Y + Grid.chipPadding.Y) * halfSelectionSize.Y;

            targetPosition = targetPosition_ + centerOffset;
        }
        private void updateColor(UpdateState state)
        {
            float translationSpeed = colorFadeSpeed * state.DeltaTimeSeconds;


            // Each target keeps at least 5%: progress 0 weights solved 0.05 and unsolved 1.0, and
            // progress 1 weights them 1.0 and 0.05.
            Vector4 progressColor = targetSolvedColor * (Core.ScoreEngine.progressPercent * 0.95f + 0.05f) + targetUnsolvedColor * ((1 - Core.ScoreEngine.progressPercent) * 0.95f + 0.05f);
            Vector4.SmoothStep(ref currentColor, ref progressColor, translationSpeed, out currentColor);

            shinnyAlpha = MathHelper.SmoothStep(shinnyAlpha, shinnyAlphaTarget, translationSpeed);



            // The pulse k + A*sin(t) runs from 0 to 0.976. Raising it to the 32nd power keeps it
            // near 0 most of the time, with a short flash peaking near 0.46; s2 and s3 lag by 0.1
            // and 0.2 seconds.
            float k = 0.488f;
            float A = 0.488f;
            float w = 1;
            float s1 = k + A * (float)Math.Sin(w * state.TotalTimeSeconds);
            float s2 = k + A * (float)Math.Sin(w * (state.TotalTimeSeconds - 0.1f));
            float s3 = k + A * (float)Math.Sin(w * (state.TotalTimeSeconds - 0.2f));
            s1 = (float)Math.Pow(s1, 32);
            s2 = (float)Math.Pow(s2, 32);
            s3 = (float)Math.Pow(s3, 32);
            // With this at 0 the pulse adds brightness to RGB only, and alpha comes from
            // currentColor alone.
            shinnyAlpha = 0;
            Vector4 targetPositive = currentColor + (new Vector4(s1, s1, s1, s1 * shinnyAlpha));
            Vector4 targetFirstNegative = currentColor + (new Vector4(s2, s2, s2, s2 * shinnyAlpha));
            Vector4 targetSecondNegative = currentColor + (new Vector4(s2, s2, s2, s2 * shinnyAlpha));
            Vector4 targetThirdNegative = currentColor + (new Vector4(s3, s3, s3, s3 * shinnyAlpha));
            // The applied color carries the pulse lagged by 0.1 seconds.
            SetColor(targetFirstNegative);

        }
        private void updateSize(UpdateState state)
        {
            // Uses the same speed constant as IChip, scaled by frame time.
            float translationSpeed = IChip.translationSpeed * state.DeltaTimeSeconds;


            float x = MathHelper.SmoothStep(Scale.X, targetSize.X, translationSpeed);
            // Only X and Y are eased, so the Z scale keeps its constructor value.
            Scale.X = x;
            float y = MathHelper.SmoothStep(Scale.Y, targetSize.Y, translationSpeed);
            Scale.Y = y;
        }
        private void superUpdatePosition(UpdateState state)
        {
            float translationSpeed = IChip.translationSpeed * state.DeltaTimeSeconds;


            Vector3.SmoothStep(ref Position, ref targetPosition, translationSpeed, out Position);
        }
        public void setSelectionSize(Point SelectionSize)
        {
            this.SelectionSize = SelectionSize;
            Vector3 cornerSize = new Vector3(SelectionSize.X - 1, SelectionSize.Y - 1, 0);
            Vector3 cornerMuliPlierSize = new Vector3(SelectionSize.X, SelectionSize.Y, 1);
            // For 3x2 with default size (1,1,d) and padding (0.1,0.1): (3,2,1)*(1,1,d) +
            // (2,1,0)*(0.1,0.1,0) = (3.2,2.1,d), which is then scaled by extraChipSizePercent.
            targetSize = cornerMuliPlierSize * defaultSize + cornerSize * new Vector3(Grid.chipPadding, 0);
            targetSize *= extraChipSizePercent;
        }
    }
}
