/*
 * A flat cylinder of radius 15 and height 1, placed ahead of and below the origin and drawn under
 * its own 45 degree camera, lit by one point light. Each update moves the light along an orbit and
 * recolours it from the puzzle's progress. Draw culls against that camera before drawing.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Xen;
using Xen.Camera;
using Xen.Ex;
using Xen.Graphics;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics2D;
using Xen.Ex.Material;

using Xen.Ex.Graphics.Content;

namespace PuzzleSimple
{
    public class Horizon : GameEngine.Cilinder
    {
        protected Camera3D camera;
        public IMaterialPointLight light;

        Vector3 targetColor;
        Vector3 solvedColor = Color.Green.ToVector3();
        Vector3 unsolvedColor = Color.Red.ToVector3();
        Vector3 currentColor = Color.Transparent.ToVector3();

        public Horizon(ContentRegister ContentReg) : base(15,1,ContentReg)
        {
            // Placed 5 units forward and 4 units down.
            Position = Vector3.Forward * 5 + Vector3.Down * 4;

            
            // Set up camera
            camera = new Camera3D();
            camera.Projection.FieldOfView = MathHelper.ToRadians(45);

            LightCollection = new MaterialLightCollection(true);
            // The light starts 5 units up; only its X and Z change later, so it keeps that height.
            light = LightCollection.CreatePointLight(5 * Vector3.Up, 100f, Color.WhiteSmoke, Color.Yellow);
            LightCollection.AddLight(light);
        }

        #region engine calls

        /// <summary>
        /// Updates the position and orientation
        /// </summary>
        /// <param name="state">The update state</param>
        /// <returns>The expected update frequency of this component</returns>
        public override UpdateFrequency Update(UpdateState state)
        {
            UpdateLightColor(state);
            UpdateLightPosition(state);

            return base.Update(state);
        }

        private void UpdateLightPosition(UpdateState state)
        {
            float speed = 0.6f;
            Vector3 lightTargetPosition1 = Vector3.Zero;
            Vector3 lightTargetPosition2 = Vector3.Zero;
            
            Vector3 lightPosition = light.Position;
            // Blend weight between the two paths, swinging between 0 and 1 in step with the
            // orbits.
            float target1Pond = 0.5f + 0.5f * (float)Math.Sin(state.TotalTimeSeconds * speed);

            lightTargetPosition1.X = 8.5f * (float)Math.Sin(state.TotalTimeSeconds * speed);
            lightTargetPosition1.Z = 8.5f * (float)Math.Cos(state.TotalTimeSeconds * speed);

            lightTargetPosition2.X = 12 * (float)Math.Sin(state.TotalTimeSeconds * speed);
            // The second path's Z runs opposite to the first path's.
            lightTargetPosition2.Z = 12 * (float)Math.Cos(state.TotalTimeSeconds * speed + MathHelper.Pi);

            // Example at time 0: the weight is 0.5, the first point is (0, 8.5) and the second (0,
            // -12) in X and Z, so Z = 4.25 - 6 = -1.75. No turn is added yet, and the shift below
            // gives Z = -14.75.
            lightPosition.X = lightTargetPosition1.X * target1Pond + lightTargetPosition2.X * (1f - target1Pond);
            lightPosition.Z = lightTargetPosition1.Z * target1Pond + lightTargetPosition2.Z * (1f - target1Pond);

            // A slow extra turn about the vertical axis, at a tenth of the orbit speed.
            Quaternion lightRotation = Quaternion.CreateFromAxisAngle(Vector3.Up, state.TotalTimeSeconds * 0.1f * speed);

            Vector3.Transform(ref lightPosition, ref lightRotation, out lightPosition);

            // Moves the orbit centre 13 units along -Z.
            lightPosition.Z = lightPosition.Z - 13;

            light.Position = lightPosition;
        }

        private void UpdateLightColor(UpdateState state)
        {
            float pond = GameEngine.Core.ScoreEngine.progressPercent;

            // Progress 0 gives red and 1 gives green; with Color.Green being (0, 128, 0), progress
            // 0.25 gives about (0.75, 0.125, 0).
            targetColor = pond * solvedColor + (1-pond) * unsolvedColor;

            if (GameEngine.Core.MatchManager.MatchState != GameEngine.MatchStateInfo.Playing)
            {
                // Outside play, the light fades toward the transparent colour.
                targetColor = Color.Transparent.ToVector3();
            }

            // At 1/60 s the amount is 0.05, which smoothstep turns into under 1% of the remaining
            // gap per update, so colour changes fade in over seconds.
            Vector3.SmoothStep(ref currentColor, ref targetColor, 3.0f * state.DeltaTimeSeconds, out currentColor);

            if (GameEngine.Core.MatchManager.MatchState == GameEngine.MatchStateInfo.PreStart)
            {
                // Before the match starts, the colour snaps to transparent instead of fading.
                currentColor = Color.Transparent.ToVector3();
            }

            light.Colour = currentColor;
        }

        public override void Draw(DrawState state)
        {
            // Push the camera.
            state.Camera.Push(camera);

            // Cilinder's CullTest rebuilds the world matrix, so each drawn frame uses the current
            // transform.
            if (CullTest(state))
            {
                base.Draw(state);
            }

            // Pop the camera.
            state.Camera.Pop();
        }
        #endregion
    }
}
