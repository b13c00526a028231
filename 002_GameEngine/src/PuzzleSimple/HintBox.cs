/*
 * Draws a translucent, slightly enlarged cube over a puzzle chip as a hint. A red one tracks the
 * source chip, while a green one sits on a destination grid cell and copies the orientation of the
 * chip there. Each update runs a wait, shine and fade timeline, eases alpha toward that phase's
 * target, and adds a moving pulse to the face colors.
 */
using System;
using Microsoft.Xna.Framework;
using Xen;
using Xen.Graphics;
using GameEngine;


namespace PuzzleSimple
{
    public class HintBox : CubeDTDrawer
    {
        CubeDTDrawer _cubeToFollow;
        Point _destinyGridPos;

        Grid _grid;
        bool isHintSource;

        Color defaultColor = new Color(0.46f, 0.48f, 0.83f, 0.35f);
        float timeBeforeShine = 0;
        float timeToShine = 3.0f;
        float timeToDisapear = 1.2f;

        float startTime = 0.0f;

        float modulationSpeed = 7.0f;

        float alpha = 0.0f;
        float targetAlpha = 0.0f;
        /// <summary>
        /// The box scale adds 3% of the chip's Y scale to every axis, so a chip of scale (1, 1, 1)
        /// gives 1.03 on each.
        /// </summary>
        public HintBox(Chip source, Point destinyGridPos, Grid grid, bool IsHintSource)
            : base(source.Scale + new Vector3(source.Scale.Y * 0.03f))
        {
            this.AlphaEnabled = true;
            this.DepthTestEnabled = true;
            this.SetAllFacesColor(defaultColor);
            _cubeToFollow = source;
            _grid = grid;
            isHintSource = IsHintSource;
            // Red is for the source. The destination turns green, starts 2 s later and is 0.9%
            // larger again. Alpha 89 of 255 is about 35% opacity.
            defaultColor = Color.Red;
            if (!isHintSource)
            {
                timeBeforeShine = 2.0f;
                defaultColor = Color.Green;
                Scale = Scale * 1.009f;
                _destinyGridPos = destinyGridPos;

            }

            defaultColor.A = 89;


            Position = _cubeToFollow.Position;
            Orientation = _cubeToFollow.Orientation;
        }

        public override Xen.UpdateFrequency Update(UpdateState state)
        {
            if (isHintSource)
            {
                Position = _cubeToFollow.Position;
                Orientation = _cubeToFollow.Orientation;
            }
            else
            {
                Position = IChip.GetScreenPositionFromGridPosition(_destinyGridPos);
                Orientation = _grid.getChipByGridPosition(_destinyGridPos).Orientation;
            }

            // After timeBeforeShine (0 or 2 s) goes negative, startTime is captured and alpha
            // eases to 1 for 3 s. It then eases to 0 for 1.2 s, and after that the box hides.
            if (timeBeforeShine < 0)
            {
                if(startTime == 0.0f )
                {
                    startTime = state.TotalTimeSeconds;
                }

                timeToShine -= state.DeltaTimeSeconds;
                targetAlpha = 1.0f;
            }
            else
            {
                timeBeforeShine -= state.DeltaTimeSeconds;
            }

            if (timeToShine < 0)
            {
                timeToDisapear -= state.DeltaTimeSeconds;
                targetAlpha = 0.0f;
            }

            if (timeToDisapear < 0)
            {
                this.IsVisible = false;
            }

            // The amount is 7 times the frame time, about 0.117 at 60 fps. SmoothStep's cubic
            // turns that into roughly 4% of the remaining gap per frame.
            alpha = MathHelper.SmoothStep(alpha, targetAlpha, modulationSpeed * state.DeltaTimeSeconds);

            Vector4 backgroundColor = defaultColor.ToVector4();


            Vector4 left = backgroundColor;
            Vector4 up = backgroundColor;
            Vector4 right = backgroundColor;

            Vector4 front = backgroundColor;


            float min = 0.488f; 
            float amp = 0.5f ;
            float growFactor = 0.9f;
            

            // Each value is 0.488 plus half a sine with a period of about 7 s. The 32nd power
            // below keeps only the crest, so 0.988 gives about 0.68 and 0.9 about 0.03. Up and
            // right trail front by 0.1 s and left by 0.2 s, so the flash sweeps across the faces.
            float r1 = min + amp * (float)Math.Sin(growFactor * (state.TotalTimeSeconds - startTime));
            float r2 = min + amp * (float)Math.Sin(growFactor * (state.TotalTimeSeconds - 0.1f - startTime));
            float r3 = min + amp * (float)Math.Sin(growFactor * (state.TotalTimeSeconds - 0.2f - startTime));

            r1 = (float)Math.Pow(r1,32);
            r2 = (float)Math.Pow(r2,32);
            r3 = (float)Math.Pow(r3,32);

            front += new Vector4(r1);

            up += new Vector4(r2);

            right += new Vector4(r2);

            left += new Vector4(r3);
            
        
            // W includes the pulse, and scaling it by alpha makes every face fade with the
            // timeline.
            front.W = front.W*alpha;
            up.W = up.W*alpha;
            right.W = right.W*alpha;
            left.W = left.W*alpha;
            
            this.SetAllFacesVertexColors(new Color(up), new Color(front), new Color(right), new Color(left));
            
            return base.Update(state);
        }

        /// <summary>
        /// Jumps straight to the fade phase with faster easing and at most 0.5 s of fading left.
        /// </summary>
        public void ForceFadeOut()
        {
            this.timeBeforeShine = -1;
            this.timeToShine = -1;
            this.modulationSpeed = 13;
            if (timeToDisapear > 0.5f)
            {
                timeToDisapear = 0.5f;
            }
        }
    }
}
