/*
 * Draws a translucent selection cube that eases its color, a moving highlight and its size toward
 * target values on every update. Setting isEnable chooses the targets: FadeIn restores the default
 * size and color, and FadeOut returns to the pre-fade size and goes transparent. Update runs the
 * color, position, orientation and size steps in turn, then sets ReadyToMeetTheLord once a
 * disabled chip's alpha is under 0.01.
 */
using System;

using Xen;
using Xen.Camera;
using Xen.Graphics;
using Xen.Ex.Graphics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PuzzleSimple
{
    public class SelectionChip : IChip
    {
        /// <summary>
        /// Cleared at the start of every Update, so it is true only for the frame in which it was
        /// set.
        /// </summary>
        public bool ReadyToMeetTheLord = false;

        private Vector4 targetColor;
        private Vector4 currentColor;
        private Vector3 defaultSize;
        private Vector3 targetSize;
        private float shinnyAlpha = 1.0f;
        private float shinnyAlphaTarget = 1.0f;

        /// <summary>
        /// Only the three-argument constructor assigns this; with the two-argument one it stays
        /// zero, so FadeOut then targets a zero size.
        /// </summary>
        Vector3 preFadeInSize;
        public Vector4 defaultColor = new Vector4(0.46f, 0.48f, 0.83f, 0.35f);

        public bool isEnable
        {
            get { return _isEnable; }
            set
            {
                _isEnable = value;
                if (_isEnable)
                    FadeIn();
                else
                    FadeOut();
            }
        }
        private bool _isEnable = true;

        public void FadeOut()
        {
            targetSize = preFadeInSize;
            targetColor = Color.Transparent.ToVector4();
            shinnyAlphaTarget = 0.0f;
        }

        public void FadeIn()
        {
            targetSize = this.defaultSize;
            targetColor = defaultColor;
            shinnyAlphaTarget = 1.0f;
        }

        public SelectionChip(Vector3 chipSize_, Grid parentGrid) : base(chipSize_, parentGrid)
        {
            defaultSize = chipSize_;
            targetSize = chipSize_;
            AlphaEnabled = true;
            DepthTestEnabled = false;
            SetAllFacesColor(new Color(defaultColor));
            targetColor = defaultColor;
            currentColor = defaultColor;
        }

        /// <summary>
        /// Starts at the pre-fade size and fully transparent, and setting isEnable to false aims
        /// the targets there as well; the chip stays hidden until isEnable is set to true.
        /// </summary>
        public SelectionChip(Vector3 preFadeInSize, Vector3 defaultSize, Grid parentGrid) : base(preFadeInSize, parentGrid)
        {
            this.preFadeInSize = preFadeInSize;
            this.defaultSize = defaultSize;
            targetSize = preFadeInSize;
            AlphaEnabled = true;
            DepthTestEnabled = false;
            SetAllFacesColor(new Color(defaultColor));
            currentColor = Color.Transparent.ToVector4();
            targetColor = Color.Transparent.ToVector4();
            isEnable = false;
        }


        private static float colorFadeSpeed = 9.0f;
        public override UpdateFrequency  Update(UpdateState state)
        {
            ReadyToMeetTheLord = false;
            updateColor(state);
            updatePosition(state);
            updateOrientation(state);
            updateSize(state);

            if (currentColor.W < 0.01f && !isEnable)
                ReadyToMeetTheLord = true;


            return base.Update(state);
        }

        public void setTargetSize(Vector3 targetSize_)
        {
            this.targetSize = targetSize_;
        }

        public void setTargetPosition(Vector3 targetPosition_)
        {
            this.targetPosition = targetPosition_;
        }

        private void updateColor(UpdateState state)
        {
            // At 60 updates per second, step is about 9 × 0.0167 = 0.15, and smoothstep at 0.15
            // covers roughly 6% of the remaining gap each frame; longer frames give a larger step.
            float step = colorFadeSpeed * state.DeltaTimeSeconds;
            Vector4.SmoothStep(ref currentColor,
                               ref targetColor,
                               step, out currentColor);
            shinnyAlpha = MathHelper.SmoothStep(shinnyAlpha, shinnyAlphaTarget, step);
            float scale = 0.488f;
            float offset = 0.488f;
            float speed = 1.0f;
            // Each wave spans 0 to 0.976, and the later waves lag by 0.1 and 0.2 seconds so the
            // highlight sweeps across the face's vertices.
            float textSwimming1 = scale + offset * (float)Math.Sin(speed * state.TotalTimeSeconds);
            float textSwimming2 = scale + offset * (float)Math.Sin(speed * (state.TotalTimeSeconds - 0.1f));
            float textSwimming3 = scale + offset * (float)Math.Sin(speed * (state.TotalTimeSeconds - 0.2f));

            // The 32nd power keeps only the crest of the wave: 0.976 becomes about 0.46, while the
            // midpoint 0.488 drops to nearly zero, giving a brief flash about every 6.28 seconds.
            textSwimming1 = (float)Math.Pow(textSwimming1, 32.0);
            textSwimming2 = (float)Math.Pow(textSwimming2, 32.0);
            textSwimming3 = (float)Math.Pow(textSwimming3, 32.0);
            // With shinnyAlpha at zero, the tints below brighten only the RGB channels and keep
            // the alpha of currentColor.
            shinnyAlpha = 0.0f;
            Vector4 upperTint = (currentColor + new Vector4(textSwimming1, textSwimming1, textSwimming1, textSwimming1 * shinnyAlpha));
            
            Vector4 lowerTint1 = (currentColor + new Vector4(textSwimming2, textSwimming2, textSwimming2, textSwimming2 * shinnyAlpha));
            Vector4 lowerTint2 = (currentColor + new Vector4(textSwimming2, textSwimming2, textSwimming2, textSwimming2 * shinnyAlpha));
            Vector4 lowerTint3 = (currentColor + new Vector4(textSwimming3, textSwimming3, textSwimming3, textSwimming3 * shinnyAlpha));

            // The color for the whole cube is set first, then the two Z faces are overwritten with
            // per-vertex tints.
            SetAllFacesColor(new Color(currentColor));
            SetFaceVertexColors(CubeMapFace.NegativeZ, new Color(lowerTint1), new Color(upperTint), new Color(lowerTint2), new Color(lowerTint3));
            SetFaceVertexColors(CubeMapFace.PositiveZ, new Color(lowerTint1), new Color(upperTint), new Color(lowerTint2), new Color(lowerTint3));
        }

        private void updateSize(UpdateState state)
        {
            // Uses the same smoothstep easing as the color, but with the base class speed; only X
            // and Y are eased, and Z keeps its current scale.
            float step = IChip.translationSpeed * state.DeltaTimeSeconds;
            float xScale = MathHelper.SmoothStep(Scale.X, targetSize.X, step);
            Scale.X = xScale;
            float yScale = MathHelper.SmoothStep(Scale.Y, targetSize.Y, step);
            Scale.Y = yScale;
        }
    }
}
