/*
 * A selection highlight cube on the puzzle grid that eases its colour, position and size toward
 * targets on each update. Update runs the colour, position and size steps and then the base
 * update. setSelectionSize sets SelectionSize, which setTargetPosition reads, so a caller sets the
 * size before the position. The colour blends solved and unsolved tints by score progress, may be
 * tinted toward the theme back colour, and adds a moving highlight on the two Z faces. Enabling or
 * disabling only swaps the colour targets, so the chip fades rather than vanishing.
 */
using System;
using GameEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;

namespace PuzzleSimple
{
    public class SuperSelectionChip : IChip
    {
        //Handle Fade out and fade in
        private Vector4 targetSolvedColor, targetUnsolvedColor;
        Vector4 currentColor, extraHoldingColor;

        private Vector3 defaultSize;
        private Vector3 targetSize;
        private float maxExtraChipSizePercent;

        private float shinnyAlpha = 1f, shinnyAlphaTarget = 1f;
        private Vector3 oldSize;

        private bool _isEnable = true;
        /// <summary>
        /// Setting this changes only the fade targets; the visible colour catches up over later
        /// updates.
        /// </summary>
        public bool isEnable
        {
            get { return _isEnable; }
            set {
                _isEnable = value;
                if (_isEnable)
                    FadeIn();
                else
                    FadeOut();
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

        /// <summary>
        /// FadeIn copies these values, so a change takes effect on the next enable.
        /// </summary>
        public Vector4 defaultSolvedColor = GameEngine.Core.GraphicsEngine.SolvedColor;
        public Vector4 defaultUnsolvedColor = GameEngine.Core.GraphicsEngine.UnsolvedColor;

        /// <summary>
        /// 0 leaves the score colour as is; 1 eases RGB fully to the theme's FancyBackColor.
        /// </summary>
        public float holdChipColorModulationWeight = 0f;

        public SuperSelectionChip(Vector3 defaultSize, float maxExtraChipSizePercent, Grid parentGrid)
            :base(defaultSize, parentGrid)
        {
            this.maxExtraChipSizePercent = maxExtraChipSizePercent;
            this.defaultSize = defaultSize;
            this.targetSize = defaultSize;
            this.oldSize = defaultSize;

            this.AlphaEnabled = true;
            this.DepthTestEnabled = false;
            this.SetAllFacesColor(new Color(defaultSolvedColor));
            currentColor = Color.Transparent.ToVector4();
            targetSolvedColor = Color.Transparent.ToVector4();
            // Goes through the setter, so FadeOut makes every target transparent and the chip
            // starts hidden.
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
            // Shifts the target from the first cell to the selection's centre; for a 3x2 selection
            // this is one cell step right and half a cell step down (negative Y).
            var midSizeAdjust = new Vector3(SelectionSize.X - 1, SelectionSize.Y - 1, 0) / 2f;

            var size = Vector3.Zero;
            size.X = (defaultSize.X + Grid.chipPadding.X) * midSizeAdjust.X;
            size.Y = -(defaultSize.Y + Grid.chipPadding.Y) * midSizeAdjust.Y;

            this.targetPosition = targetPosition_ + size;
        }

        private static float colorFadeSpeed = 9.0f;
        private void updateColor(UpdateState state)
        {
            // At 60 frames per second this is about 9 × 0.0167 ≈ 0.15 of the remaining gap per
            // frame.
            var colorLerper = colorFadeSpeed * state.DeltaTimeSeconds;

            // Each tint keeps at least 5% weight; at progress 0.5 both get 0.525, and at 1 the
            // solved tint gets 1.0 and the unsolved 0.05.
            var idealColor = targetSolvedColor * (.95f*Core.ScoreEngine.progressPercent + .05f) +
                targetUnsolvedColor * (.95f * (1 - Core.ScoreEngine.progressPercent) + .05f);

            extraHoldingColor = Core.GraphicsEngine.ColorTheme.FancyBackColor.ToVector4();
            // Copying the alpha means the hold blend changes only RGB, so fading still controls
            // visibility.
            extraHoldingColor.W = idealColor.W;//dont lerp the alpha on these
            idealColor = Vector4.SmoothStep(idealColor, extraHoldingColor, holdChipColorModulationWeight);

            Vector4.SmoothStep(ref currentColor, ref idealColor, colorLerper, out currentColor);

            shinnyAlpha = MathHelper.SmoothStep(shinnyAlpha, shinnyAlphaTarget, colorLerper);
            float minValue = 0.488f;
            float waveLength = 0.488f;
            float waveSpeedMod = 1f;
            // The sine keeps each base value between 0 and 0.976, and the three phases lag by 0.1
            // seconds each.
            float alphaLow = minValue + waveLength * (float)Math.Sin(waveSpeedMod * state.TotalTimeSeconds);
            float alphaMid = minValue + (waveLength) * (float)Math.Sin(waveSpeedMod * (state.TotalTimeSeconds - .1f));
            float alphaHigh = minValue + (waveLength) * (float)Math.Sin(waveSpeedMod * (state.TotalTimeSeconds - .2f));
            // Raising to the 32nd power keeps the value near zero most of the time and peaks near
            // 0.46, giving a short flash.
            alphaLow = (float)Math.Pow(alphaLow, 32);
            alphaMid = (float)Math.Pow(alphaMid, 32);
            alphaHigh = (float)Math.Pow(alphaHigh, 32);
            shinnyAlpha = 0;
            Vector4 color1 = currentColor + new Vector4(alphaLow, alphaLow, alphaLow, alphaLow * shinnyAlpha);
            Vector4 color2 = currentColor + new Vector4(alphaMid, alphaMid, alphaMid, alphaMid * shinnyAlpha);
            Vector4 color3 = currentColor + new Vector4(alphaMid, alphaMid, alphaMid, alphaMid * shinnyAlpha);
            Vector4 color4 = currentColor + new Vector4(alphaHigh, alphaHigh, alphaHigh, alphaHigh * shinnyAlpha);

            this.SetAllFacesColor(new Color(currentColor));
            // Only the two Z faces get per-vertex colours; the staggered values make the flash
            // move across each face.
            SetFaceVertexColors(CubeMapFace.NegativeZ,
                new Color(color2),
                new Color(color1),
                new Color(color3),
                new Color(color4));
            SetFaceVertexColors(CubeMapFace.PositiveZ,
                 new Color(color2),
                new Color(color1),
                new Color(color3),
                new Color(color4));
        }

        private void updateSize(UpdateState state)
        {
            // X and Y ease toward targetSize at the same rate as the position; Z keeps its value.
            var sizeLerper = translationSpeed * state.DeltaTimeSeconds;
            var x= MathHelper.SmoothStep(Scale.X, targetSize.X, sizeLerper);
            Scale.X = x;
            var y= MathHelper.SmoothStep(Scale.Y, targetSize.Y, sizeLerper);
            Scale.Y = y;
        }

        private void superUpdatePosition(UpdateState state)
        {
            var lerper = translationSpeed * state.DeltaTimeSeconds;
            // Eases the position toward the value set by setTargetPosition.
            Vector3.SmoothStep(ref Position, ref targetPosition, lerper, out Position);
        }

        Point SelectionSize;
        public void setSelectionSize(Point SelectionSize)
        {
            this.SelectionSize = SelectionSize;
            var padding = new Vector3(SelectionSize.X - 1, SelectionSize.Y - 1, 0);
            var maxPanelSize = new Vector3(SelectionSize.X, SelectionSize.Y, 1);
            // For 3x2 this gives (3·size.X + 2·pad.X, 2·size.Y + pad.Y, size.Z): the cells plus
            // the gaps between them.
            this.targetSize = maxPanelSize * defaultSize + padding * new Vector3(Grid.chipPadding, 0);
            targetSize += new Vector3(targetSize.Y * (maxExtraChipSizePercent/targetSize.X));
        }


    }
}
