/*
 * Drives the game camera around the puzzle grid each frame. getZDistance gives the base distance
 * at which the grid, widened by visiblePuzzleWidthPercentage, fits both fields of view. Update
 * eases the orientation toward 0 or 180 degrees about Up, depending on isSwitched, and pushes the
 * radius outward mid-turn through RadiusModulation. It then eases the distance and the look-at
 * point and calls LookAt. switchSide flips sides only while allowSwitch is set, and LookAtSolution
 * moves the look-at target between the origin and SolutionPosition.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Xen;
using GameEngine;
using Xen.Camera;

namespace PuzzleSimple
{
    public class CameraHelper : IUpdate
    {
        private Camera3D camera;
        public Vector3 Position
        {
            get { return camera.Position; }
        }

        /// <summary>
        /// A factor of 1.3 leaves a 30% margin around the grid.
        /// </summary>
        private float visiblePuzzleWidthPercentage = 1.3f;
        private Vector3 camInitialDirection = Vector3.UnitZ;
        private Vector3 PositionDefault;

        private Vector3 lookAtPosition = Vector3.Zero;
        private Vector3 targetLookAtPosition = Vector3.Zero;

        private Vector3 vectorUp = Vector3.Up;

        /// <summary>
        /// At full modulation the radius grows by 80%.
        /// </summary>
        private float radiusPercentIncrease = 0.8f;
        private float radialSpeed = 15.0f;
        private float rotationSpeed = 4.0f; // Orientation speed

        private float lookAtSpeed = 8.0f;

        private bool lookAtSolution = false;

        private Quaternion orientation = Quaternion.Identity;
        public bool LookAtSolution
        {
            get
            {
                if (!lookAtSolution)
                {
                    // When not forced on, this returns true until the current look-at point comes
                    // within 25 degrees, as seen from the camera, of its target. For example,
                    // right after it is set to false it stays true until the gaze swings back.
                    if (MyMathHelper.GetAngleBetweenVectors(targetLookAtPosition - camera.Position, lookAtPosition - camera.Position) < MathHelper.ToRadians(25))
                    {
                        return false;
                    }
                }
                return true;
            }
            set
            {
                lookAtSolution = value;
                if (lookAtSolution)
                {
                    targetLookAtPosition = SolutionPosition;
                }
                else
                {
                    targetLookAtPosition = LookAtDefault;
                }
            }
        }
        public Vector3 SolutionPosition
        {
            get
            {
                // With PositionDefault (0,0,10), origin is (0,0,15). Rotating (0,0,-15) by -90
                // degrees about Up gives (15,0,0), and adding origin gives (15,0,15). When
                // switched, the result is (-15,0,15) before Z is negated and (-15,0,-15) after,
                // which is on the side the camera faces after a switch.
                Vector3 origin = PositionDefault * 1.5f;

                Vector3 targetCamPos = Vector3.Transform(Vector3.Zero - origin, Quaternion.CreateFromAxisAngle(Vector3.Up, isSwitched ? MathHelper.PiOver2 : -MathHelper.PiOver2)) + origin;
                targetCamPos.Z = targetCamPos.Z * (isSwitched ? -1 : 1);
                return targetCamPos;
            }
        }


        private Vector3 LookAtDefault = Vector3.Zero;

        private float getZDistance()
        {
            float gridSizeY = Grid.gridSize.Y;
            // For example, 4 rows with chip height 1 and padding 0.1 give 1.3*4*1.1/2 = 2.86 as
            // the half-height to show.
            float cameraVerticalOrthoSize = visiblePuzzleWidthPercentage * gridSizeY * (Grid.chipSize.Y + Grid.chipPadding.Y) / 2.0f;
            // Dividing the half-height by the projection's vertical field-of-view tangent gives
            // the distance at which it fits. Abs keeps the distance positive.
            float distanceVertical = Math.Abs(cameraVerticalOrthoSize / camera.Projection.GetVerticalFovTangent());


            float gridSizeX = Grid.gridSize.X;
            float cameraHorizontalOrthoSize = visiblePuzzleWidthPercentage * gridSizeX * (Grid.chipSize.X + Grid.chipPadding.X) / 2.0f;
            float distanceHorizontal = Math.Abs(cameraHorizontalOrthoSize / camera.Projection.GetHorizontalFovTangent());

            // Taking the larger distance makes the grid fit both horizontally and vertically.
            return MathHelper.Max(distanceHorizontal, distanceVertical);
        }
        private float RadiusModulation(ref Quaternion cameraOrientation, float angleThreshold)
        {
            // Measures how far the orientation has turned: near 0 on the front side and near Pi on
            // the back.
            float angleDiff = (float)MyMathHelper.GetAngleFromQuaternion(ref cameraOrientation);
            float modulation;
            // Update passes a threshold of Pi/4. Modulation rises as a sine from 0 at angle 0 to 1
            // at the threshold, stays at 1 in the middle and falls back to 0 at Pi. At Pi/8 it is
            // sin(Pi/4), about 0.707.
            if (angleDiff < angleThreshold)
            {
                float angleOffRotationTarget = MathHelper.PiOver2 * angleDiff / angleThreshold;
                float sinAngle = (float)Math.Sin(angleOffRotationTarget);
                modulation = sinAngle;
            }
            else if (angleDiff > MathHelper.Pi - angleThreshold)
            {
                float angleOffRotationTarget = MathHelper.PiOver2 * (MathHelper.Pi - angleDiff) / angleThreshold;
                float sinAngle = (float)Math.Sin(angleOffRotationTarget);
                modulation = sinAngle;
            }
            else
            {
                modulation = 1.0f;
            }
            // isSwitching is set here as a side effect of each Update: it is true only when the
            // orientation is more than 10 degrees from both 0 and Pi, meaning mid-turn.
            isSwitching = false;
            if (MathHelper.ToRadians(10) < MathHelper.Min(MathHelper.Distance(angleDiff, MathHelper.Pi), MathHelper.Distance(angleDiff, 0)))
            {
                isSwitching = true;
            }

            return modulation;
        }
        public CameraHelper()
        {
            camera = Core.GraphicsEngine.CameraGame;
            lookAtPosition = LookAtDefault;
            vectorUp = Vector3.Up;
            // The starting position lies on +Z at the fitting distance, looking at the origin.
            PositionDefault = Vector3.UnitZ * getZDistance();
            camera.LookAt(lookAtPosition, PositionDefault, vectorUp);

            isSwitched = false;
            allowSwitch = false;
            isSwitching = false;
        }

        public UpdateFrequency Update(UpdateState state)
        {
            // The speeds are scaled by frame time and used as interpolation amounts. At 60 Hz,
            // radialSpeed 15 gives 0.25 per frame.
            float translationSpeed = radialSpeed * state.DeltaTimeSeconds;
            float rotationSpeed = this.rotationSpeed * state.DeltaTimeSeconds;
            float lookAtSpeed = this.lookAtSpeed * state.DeltaTimeSeconds;

            Vector3 previousPosition = camera.Position;
            // The target is a half turn about Up when switched and no rotation otherwise.
            Quaternion orientationTarget = Quaternion.CreateFromAxisAngle(Vector3.Up, isSwitched ? MathHelper.Pi : 0);
            Quaternion.Slerp(ref orientation, ref orientationTarget, rotationSpeed, out orientation);

            float radius = getZDistance();
            float modulation = RadiusModulation(ref orientation, MathHelper.PiOver2 - MathHelper.PiOver4);

            // For example, a radius of 10 at modulation 1 becomes 18.
            radius += radiusPercentIncrease * radius * modulation;

            // Only the current length is kept and rebuilt along +Z, so this easing changes
            // distance only, while direction comes wholly from orientation.
            Vector3 currentVector = camInitialDirection * camera.Position.Length();
            Vector3 targetVector = camInitialDirection * radius;
            Vector3.SmoothStep(ref currentVector, ref targetVector, translationSpeed, out currentVector);

            // Rotating the eased +Z vector by the orientation places the camera on its current
            // side.
            Vector3.Transform(ref currentVector, ref orientation, out currentVector);

            Vector3.SmoothStep(ref lookAtPosition, ref targetLookAtPosition, lookAtSpeed, out lookAtPosition);
            camera.LookAt(ref lookAtPosition, ref currentVector, ref vectorUp);
            return UpdateFrequency.FullUpdate60hz;
        }
        public bool isSwitched;
        public bool allowSwitch;
        public bool isSwitching;

        public void switchSide()
        {
            // Calls are ignored unless allowSwitch is set.
            if (!allowSwitch) return;
            isSwitched = !isSwitched;
        }

    }
}
