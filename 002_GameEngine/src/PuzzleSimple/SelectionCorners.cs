/*
 * The corner marker drawn around the current puzzle selection, built on CubeCorners. Each Update
 * eases the colour toward a mix of the solved and unsolved colours weighted by score progress,
 * optionally tints it toward the theme colour while a chip is held, and adds a brief periodic
 * white flash. It also eases the position toward targetPosition and the X and Y scale toward a
 * size that covers the selected block of chips. isEnable fades the marker in or out by changing
 * the colour targets, and the marker starts disabled and transparent.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using GameEngine;
using Microsoft.Xna.Framework;
using Xen;

namespace PuzzleSimple
{
    public class SelectionCorners : CubeCorners
    {
        private Vector4 targetSolvedColor;
        private Vector4 targetUnsolvedColor;
        private Vector4 currentColor;
        private Vector4 extraHoldingColor;
        private static float colorFadeSpeed = 9f;
        private float shinnyAlpha = 1f;
        private float shinnyAlphaTarget = 1f;

        #region NEW MOVEMENT SYSTEM
        Vector3 defaultSize;
        Vector3 targetSize;
        float maxExtraChipSizePercent;
        public Vector3 targetPosition;
        Vector3 oldSize;

        #endregion

        /// <summary>
        /// A weight from 0 (no tint) toward 1 that blends the colour toward the theme's
        /// FancyBackColor.
        /// </summary>
        public float holdChipColorModulationWeight = 0f;
        private bool _isEnable = true;

        Point SelectionSize;

        public bool isEnable
        {
            get { return _isEnable; }
            set
            {
                // Every assignment reruns FadeIn or FadeOut, even when the value does not change.
                _isEnable = value; if (_isEnable)
                {
                    this.FadeIn();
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
            targetSolvedColor = Core.GraphicsEngine.SolvedColor;
            targetUnsolvedColor = Core.GraphicsEngine.UnsolvedColor;
            shinnyAlphaTarget = 1;
        }

        public SelectionCorners(Vector3 defaultSize, float maxExtraChipSizePercent)
            : base(defaultSize, Core.GameEngine.Content)
        {
            this.maxExtraChipSizePercent = maxExtraChipSizePercent;
            this.defaultSize = defaultSize;
            this.targetSize = defaultSize;
            this.oldSize = defaultSize;
            this.AlphaEnabled = true;

            // This colour is overwritten by updateColor on the first Update.
            this.SetColor(Core.GraphicsEngine.UnsolvedColor);

            currentColor = Color.Transparent.ToVector4();
            targetSolvedColor = Color.Transparent.ToVector4();

            // Assigning through the property runs FadeOut, so all colour targets start
            // transparent.
            this.isEnable = false;
        }

        public override UpdateFrequency Update(UpdateState state)
        {
            this.updateColor(state);

            this.superUpdatePosition(state);
            this.updateSize(state);

            return base.Update(state);
        }

        public void setTargetPosition(Vector3 targetPosition_)
        {
            // Centres the marker on a block of chips by moving it half of (size - 1) chip steps,
            // to the right in X and downward in Y. For example, a 3x2 selection moves 1 step in X
            // and -0.5 steps in Y. Until setSelectionSize is called, SelectionSize is (0,0), which
            // gives -0.5 steps on each axis.
            Vector3 desiredSelectionFix = new Vector3(SelectionSize.X - 1, SelectionSize.Y - 1, 0) / 2;
            Vector3 gridPadding = Vector3.Zero;
            gridPadding.X = (Grid.chipSize.X + Grid.chipPadding.X) * desiredSelectionFix.X;
            gridPadding.Y = -(Grid.chipSize.Y + Grid.chipPadding.Y) * desiredSelectionFix.Y;
            this.targetPosition = targetPosition_ + gridPadding;
        }

        private void updateColor(UpdateState state)
        {
            float smoothAmount = colorFadeSpeed * state.DeltaTimeSeconds;

            // Progress p maps each weight into the range 0.05 to 1, and the two weights always add
            // up to 1.05. For example, p = 0.5 gives 0.525 each. Alpha is then taken from the
            // solved target alone.
            Vector4 adjustablePercentSolved = targetSolvedColor * (Core.ScoreEngine.progressPercent * 0.95f + 0.05f)
                                            + targetUnsolvedColor * ((1f - Core.ScoreEngine.progressPercent) * 0.95f + 0.05f);
            adjustablePercentSolved.W = targetSolvedColor.W;
            extraHoldingColor = Core.GraphicsEngine.ColorTheme.FancyBackColor.ToVector4();
            extraHoldingColor.W = adjustablePercentSolved.W;
            adjustablePercentSolved = Vector4.SmoothStep(adjustablePercentSolved, extraHoldingColor, holdChipColorModulationWeight);

            // The displayed colour eases toward the target by 9 times the frame time on each
            // Update.
            Vector4.SmoothStep(ref currentColor, ref adjustablePercentSolved, smoothAmount, out currentColor);

            shinnyAlpha = MathHelper.SmoothStep(shinnyAlpha, shinnyAlphaTarget, smoothAmount);

            float baseLevel = 0.488f;
            float amplitude = 0.488f;
            float frequency = 1f;
            // The sine swings between 0 and 0.976, and raising it to the 32nd power leaves a
            // visible value only near the peak, which is about 0.46. The result is a short flash
            // once every 2π seconds, with its alpha scaled by shinnyAlpha so the flash fades out
            // when the marker is disabled.
            float sin = baseLevel + amplitude * (float)Math.Sin((double)(frequency * (state.TotalTimeSeconds - 0.1f)));
            sin = (float)Math.Pow((double)sin, 32);


            this.SetColor(currentColor
                + new Vector4(sin, sin, sin, sin * shinnyAlpha));
        }

        private void updateSize(UpdateState state)
        {
            // Only X and Y are eased, so Z keeps the depth scale set at construction.
            float amount = IChip.translationSpeed * state.DeltaTimeSeconds;

            float x = MathHelper.SmoothStep(Scale.X, targetSize.X, amount);
            Scale.X = x;
            float y = MathHelper.SmoothStep(Scale.Y, targetSize.Y, amount);
            Scale.Y = y;
        }

        private void superUpdatePosition(UpdateState state)
        {
            float amount = IChip.translationSpeed * state.DeltaTimeSeconds;
            // The marker moves at the same rate, IChip.translationSpeed, that updateSize uses for
            // resizing.
            Vector3.SmoothStep(ref this.Position, ref targetPosition, amount, out this.Position);
        }

        public void setSelectionSize(Point SelectionSize)
        {
            this.SelectionSize = SelectionSize;

            Vector3 desiredSelectionFix = new Vector3(SelectionSize.X - 1, SelectionSize.Y - 1, 0);
            Vector3 desiredOneChip = new Vector3(SelectionSize.X, SelectionSize.Y, 1);

            // Each axis becomes count × defaultSize plus (count - 1) × padding. For example, a 2x1
            // selection gives X = 2·d.X + pad.X and Y = d.Y, while Z stays at defaultSize.Z.
            targetSize = desiredOneChip * defaultSize + desiredSelectionFix * new Vector3(Grid.chipPadding, 0);
        }
    }
}
