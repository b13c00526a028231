/*
 * Fades a HUD component's Transparency from an initial to a target value over a duration,
 * advancing by the frame's delta time on each applyEffect call. A given Curve shapes the blend;
 * without one, SmoothStep or a clamped linear blend is used. applyEffect returns true once the
 * elapsed time reaches the duration, and resetEffect rewinds it so it can run again.
 */
using Microsoft.Xna.Framework;
using Xen;


namespace GameEngine.HUD.Effects
{
    /**
     * Motion: Uniform, SmoothStep
     * Parameter: InitialOpacity, TargetOpacity
     */
    public class BaseOpacityShift : HudEffectBase
    {
        private float initialOpacity;
        private float targetOpacity;

        /**
         * Constructor
         * motion: Uniform or SmoothStep
         */
        public BaseOpacityShift(float initialOpacity, float targetOpacity, HudEffectsMotion motion, float duration)
            : this(initialOpacity, targetOpacity, motion, null, duration, false, 1)
        {
            
        }

        /// <summary>
        /// Curve constructors pass Smooth as the motion, but applyEffect ignores the motion
        /// whenever a curve is set.
        /// </summary>
        public BaseOpacityShift(float initialOpacity, float targetOpacity, Curve curveMotion, float duration)
            : this(initialOpacity, targetOpacity, HudEffectsMotion.Smooth, curveMotion, duration, false, 1)
        {
        }

        public BaseOpacityShift(float initialOpacity, float targetOpacity, HudEffectsMotion motion, float duration, bool repeat)
            : this(initialOpacity, targetOpacity, motion, null, duration, repeat, 1)
        { }

        public BaseOpacityShift(float initialOpacity, float targetOpacity, Curve curveMotion, float duration, bool repeat)
            : this(initialOpacity, targetOpacity, HudEffectsMotion.Smooth, curveMotion, duration, repeat, 1)
        { }

        public BaseOpacityShift(float initialOpacity, float targetOpacity, HudEffectsMotion motion, float duration, int timesToPerform)
            : this(initialOpacity, targetOpacity, motion, null, duration, false, timesToPerform)
        {

        }

        public BaseOpacityShift(float initialOpacity, float targetOpacity, Curve curveMotion, float duration, int timesToPerform)
            : this(initialOpacity, targetOpacity, HudEffectsMotion.Smooth, curveMotion, duration, false, timesToPerform)
        {
        }

        /// <summary>
        /// Every public constructor funnels here; forms without a count use timesToPerform 1 and
        /// forms without repeat use false.
        /// </summary>
        private BaseOpacityShift(float initialOpacity, float targetOpacity, HudEffectsMotion motion, Curve curveMotion, float duration, bool repeat, int timesToPerform)
        {
            elapsedTime = 0f;
            this.duration = duration;
            this.initialOpacity = initialOpacity;
            this.targetOpacity = targetOpacity;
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

                if (curveMotion == null)
                {
                    if (effectMotion == HudEffectsMotion.Smooth)
                    {
                        // SmoothStep clamps its amount to [0,1], so no explicit Min is needed;
                        // with duration 2 and elapsed 1 the amount is 0.5, giving the midpoint.
                        hudComponent.Transparency = MathHelper.SmoothStep(initialOpacity, targetOpacity, elapsedTime / duration);
                    }
                    else
                    {
                        // Lerp does not clamp, so Min caps the ratio: duration 1 and elapsed 1.02
                        // gives 1, landing exactly on the target.
                        hudComponent.Transparency = MathHelper.Lerp(initialOpacity, targetOpacity, MathHelper.Min(elapsedTime / duration, 1));
                    }
                }
                else
                {
                    // The curve gets the raw ratio, so past the end it is evaluated beyond 1.
                    hudComponent.Transparency = MathHelper.Lerp(initialOpacity, targetOpacity, curveMotion.Evaluate(elapsedTime / duration));
                }

                // Completion is judged after this frame's value is written, so the final frame
                // still applies its opacity.
                isCompleted = elapsedTime >= duration;
            }
            return isCompleted;
        }

        public override void resetEffect()
        {
            // Transparency is not restored here; the next applyEffect call writes it again.
            elapsedTime = 0f;
            isCompleted = false;
        }
    }
}
