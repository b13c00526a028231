/*
 * Moves a HUD component by a fixed offset over a duration by adding per-call increments to its
 * Velocity. Each applyEffect call advances elapsed time and computes the total offset reached so
 * far, from startPoint to targetOffset. It uses smoothstep, ease-out, clamped linear motion or a
 * custom curve, then adds only the difference from the previous call, so the increments sum to the
 * requested offset. resetEffect zeroes progress so the effect can run again.
 */
using Xen;
using Microsoft.Xna.Framework;

namespace GameEngine.HUD.Effects
{
    public class BaseTranslation : HudEffectBase
    {
        private Vector2 targetOffset;
        private Vector2 offset;
        private Vector2 oldOffset;

        public BaseTranslation(Vector2 offset, HudEffectsMotion motion, float duration) : this(offset, motion, null, duration, false, 1) { }

        public BaseTranslation(Vector2 offset, Curve curveMotion, float duration) : this(offset, HudEffectsMotion.Smooth, curveMotion, duration, false, 1) { }

        public BaseTranslation(Vector2 offset, HudEffectsMotion motion, float duration, bool repeat) : this(offset, motion, null, duration, repeat, 1) { }

        public BaseTranslation(Vector2 offset, Curve curveMotion, float duration, bool repeat) : this(offset, HudEffectsMotion.Smooth, curveMotion, duration, repeat, 1) { }

        public BaseTranslation(Vector2 offset, HudEffectsMotion motion, float duration, int timesToPerform) : this(offset, motion, null, duration, false, timesToPerform) { }

        public BaseTranslation(Vector2 offset, Curve curveMotion, float duration, int timesToPerform) : this(offset, HudEffectsMotion.Smooth, curveMotion, duration, false, timesToPerform) { }


        /// <summary>
        /// Field initializers run before the constructor body, so startPoint is already Zero when
        /// used there; it is not reassigned in this class.
        /// </summary>
        private Vector2 startPoint = Vector2.Zero;

        private BaseTranslation(Vector2 offset, HudEffectsMotion motion, Curve curveMotion, float duration, bool repeat, int timesToPerform)
        {
            elapsedTime = 0;
            this.duration = duration;
            this.repeat = repeat;
            this.timesToPerform = timesToPerform;
            this.targetOffset = offset;
            // With startPoint at Zero, targetOffset ends up equal to the offset argument.
            targetOffset = startPoint + offset;
            this.offset = Vector2.Zero;
            effectMotion = motion;
            this.curveMotion = curveMotion;
        }

        public override bool applyEffect(UpdateState state)
        {
            if (!isCompleted)
            {
                elapsedTime += state.DeltaTimeSeconds;
                oldOffset = offset;
                if (curveMotion == null)
                {
                    if (effectMotion == HudEffectsMotion.Smooth)
                    {
                        // Vector2.SmoothStep clamps its amount to 0..1, so the final call lands
                        // exactly on targetOffset.
                        Vector2.SmoothStep(ref startPoint, ref targetOffset, elapsedTime / duration, out offset);
                    }
                    else if (effectMotion == HudEffectsMotion.EaseOut)
                    {
                        float progress = elapsedTime / duration;
                        // X and Y are eased separately with the same progress, so both axes finish
                        // together.
                        offset.X = Core.Helpers.Smoother.FromProgress(progress,startPoint.X,targetOffset.X,SmoothType.EaseOut);
                        offset.Y = Core.Helpers.Smoother.FromProgress(progress, startPoint.Y, targetOffset.Y, SmoothType.EaseOut);
                    }
                    else
                    {
                        // Min caps progress at 1. Example: offset (100,0), duration 0.5 s, elapsed
                        // 0.6 s gives amount 1 and offset (100,0).
                        Vector2.Lerp(ref startPoint, ref targetOffset, MathHelper.Min(elapsedTime / duration, 1), out offset);
                    }
                }
                else
                {
                    Vector2.Lerp(ref startPoint, ref targetOffset, curveMotion.Evaluate(elapsedTime / duration), out offset);
                }

                // Example: offsets of (40,0) then (70,0) on consecutive calls add (30,0) to
                // Velocity on the second call.
                hudComponent.Velocity += offset - oldOffset;

                isCompleted = elapsedTime >= duration;
            }

            return isCompleted;
        }

        public override void resetEffect()
        {
            elapsedTime = 0;
            isCompleted = false;
            offset = Vector2.Zero;
            oldOffset = Vector2.Zero;
        }
    }
}
