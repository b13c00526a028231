/*
 * A HUD effect that only waits: it completes once accumulated update time exceeds its duration,
 * and HudBaseComponent then uses the completion flag, count and repeat flag to move on.
 */
using Xen;

namespace GameEngine.HUD.Effects
{
    public class BaseDelay : HudEffectBase
    {
        public BaseDelay(float timeToWait)
            : this(timeToWait, false, 1)
        { }

        public BaseDelay(float timeToWait, bool repeat)
            : this(timeToWait, repeat, 1)
        { }

        public BaseDelay(float timeToWait, int timesToPerform)
            : this(timeToWait, false, timesToPerform)
        { }

        private BaseDelay(float timeToWait, bool repeat, int timesToPerform)
        {
            elapsedTime = 0;
            duration = timeToWait;
            this.repeat = repeat;
            this.timesToPerform = timesToPerform;
        }

        public override bool applyEffect(UpdateState state)
        {
            if (!isCompleted)
            {
                elapsedTime += state.DeltaTimeSeconds;
                // The test is strictly greater: with 2 s and 0.5 s steps, time reaches 2.0 on the
                // fourth update and completes on the fifth.
                if (elapsedTime > duration)
                {
                    isCompleted = true;
                }
            }
            return isCompleted;
        }

        public override void resetEffect()
        {
            elapsedTime = 0;
            isCompleted = false;
        }
    }
}
