/*
 * Turns a HUD component by a given angle over a duration, spinning it and also moving its position
 * around a center point. Each applyEffect call advances elapsed time and computes the total angle
 * reached so far, using smoothstep, clamped linear motion or a custom curve. It then applies only
 * the change since the previous call: that change is added to Rotation, and the resulting shift in
 * position is added to Velocity rather than written to Position. resetEffect zeroes the progress
 * so the effect can run again; repeat and timesToPerform are only stored here.
 */
using Xen;
using Microsoft.Xna.Framework;

namespace GameEngine.HUD.Effects
{
    public class BaseRotation : HudEffectBase
    {
        private bool relativeRotationCenter;
        private Vector2 rotationCenter;
        private float targetOrientation;
        private float orientation;
        private float oldOrientation;

        /// <summary>
        /// Overloads taking a motion pass a null curve; overloads taking a curve pass Smooth, which
        /// is ignored because a non-null curve is checked first.
        /// </summary>
        public BaseRotation(Vector2 rotationCenter, float rotation, bool relativeRotationCenter, HudEffectsMotion motion, float duration) : this(rotationCenter, rotation, relativeRotationCenter, motion, null, duration, false, 1) { }

        public BaseRotation(Vector2 rotationCenter, float rotation, bool relativeRotationCenter, Curve curveMotion, float duration) : this(rotationCenter, rotation, relativeRotationCenter, HudEffectsMotion.Smooth, curveMotion, duration, false, 1) { }


        public BaseRotation(Vector2 rotationCenter, float rotation, bool relativeRotationCenter, HudEffectsMotion motion, float duration, bool repeat) : this(rotationCenter, rotation, relativeRotationCenter, motion, null, duration, repeat, 1) { }

        public BaseRotation(Vector2 rotationCenter, float rotation, bool relativeRotationCenter, Curve curveMotion, float duration, bool repeat) : this(rotationCenter, rotation, relativeRotationCenter, HudEffectsMotion.Smooth, curveMotion, duration, repeat, 1) { }


        public BaseRotation(Vector2 rotationCenter, float rotation, bool relativeRotationCenter, HudEffectsMotion motion, float duration, int timesToPerform) : this(rotationCenter, rotation, relativeRotationCenter, motion, null, duration, false, timesToPerform) { }

        public BaseRotation(Vector2 rotationCenter, float rotation, bool relativeRotationCenter, Curve curveMotion, float duration, int timesToPerform) : this(rotationCenter, rotation, relativeRotationCenter, HudEffectsMotion.Smooth, curveMotion, duration, false, timesToPerform) { }



        /// <summary>
        /// The rotation argument is an amount to turn by, not an absolute angle, because
        /// orientation starts at 0 and only deltas reach the component.
        /// </summary>
        private BaseRotation(Vector2 rotationCenter, float rotation, bool relativeRotationCenter, HudEffectsMotion motion, Curve curveMotion, float duration, bool repeat, int timesToPerform)
        {
            elapsedTime = 0;
            this.duration = duration;
            this.rotationCenter = rotationCenter;
            this.relativeRotationCenter = relativeRotationCenter;
            this.targetOrientation = rotation;
            this.orientation = 0;
            this.repeat = repeat;
            this.timesToPerform = timesToPerform;
            effectMotion = motion;
            this.curveMotion = curveMotion;
        }

        public override bool applyEffect(UpdateState state)
        {
            if (!isCompleted)
            {
                elapsedTime += state.DeltaTimeSeconds;
                Vector2 rotationCenterPosition;
                if (relativeRotationCenter)
                {
                    // A relative center is an offset from the component's current position, so it
                    // is resolved to a world point on each call.
                    rotationCenterPosition = rotationCenter + hudComponent.Position;
                }
                else
                {
                    rotationCenterPosition = rotationCenter;
                }

                // Keeping the previous total lets each call apply only the increment, so the
                // increments sum to targetOrientation.
                oldOrientation = orientation;

                if (curveMotion == null)
                {
                    if (effectMotion == HudEffectsMotion.Smooth)
                    {
                        // SmoothStep clamps its amount to 0..1, so no Min is needed here. Example:
                        // target π/2, duration 2 s, elapsed 1 s gives π/4.
                        orientation = MathHelper.SmoothStep(0, targetOrientation, elapsedTime / duration);
                    }
                    else
                    {
                        // Lerp does not clamp, so Min caps progress at 1 to stop a late frame
                        // overshooting the target angle.
                        orientation = MathHelper.Lerp(0, targetOrientation, MathHelper.Min(elapsedTime / duration, 1));
                    }

                }
                else
                {
                    orientation = MathHelper.Lerp(0, targetOrientation, curveMotion.Evaluate(elapsedTime / duration));
                }

                float deltaOrientation = orientation - oldOrientation;
                hudComponent.Rotation += deltaOrientation;

                Vector2 outPosition;
                // Rotates the current position around the center by this call's delta only,
                // matching the delta added to Rotation.
                MyMathHelper.RotatePosition(deltaOrientation, ref rotationCenterPosition, ref hudComponent.Position, out outPosition);


                // Adds the displacement to Velocity instead of moving Position, leaving the actual
                // move to whatever consumes Velocity.
                hudComponent.Velocity += outPosition - hudComponent.Position;

                if (relativeRotationCenter)
                {
                    // Stores the offset from the rotated position to the center, so the center
                    // stays fixed in world space once the component reaches outPosition.
                    rotationCenter = rotationCenterPosition - outPosition;
                }

                isCompleted = elapsedTime >= duration;
            }

            return isCompleted;
        }

        /// <summary>
        /// Does not restore rotationCenter, which keeps the last offset computed in applyEffect.
        /// </summary>
        public override void resetEffect()
        {
            elapsedTime = 0;
            isCompleted = false;
            orientation = 0;
            oldOrientation = 0;
        }
    }


}
