using Xen;

namespace GameEngine.HUD
{
    /// <summary>
    /// Abstract base holding the timing, repeat count and motion state shared by HUD effects.
    /// </summary>
    public abstract class IHudEffect
    {
        /// <summary>
        /// Publicly writable, unlike the two flags below, which only subclasses can set.
        /// </summary>
        public int timesToPerform;
        public bool isCompleted { get; protected set; }
        public bool repeat { get; protected set; }
        
        protected float duration;
        protected float elapsedTime;
        protected HudEffectsMotion effectMotion;
        protected Microsoft.Xna.Framework.Curve curveMotion;
        
        /// <summary>
        /// Apply the selected effect until it is completed.
        /// </summary>
        /// <param name="state"></param>
        /// A ref to a updatestate, there performs the delta time ticks.
        /// <returns></returns>
        /// A flag that indicates if the effect is completed.
        public abstract bool applyEffect(UpdateState state);

        /// <summary>
        /// Resets the effect.
        /// </summary>
        public abstract void resetEffect();
    }

    /// <summary>
    /// Adds a link to the HUD component the effect acts on.
    /// </summary>
    public abstract class HudEffectBase : IHudEffect
    {
        public HudBaseComponent hudComponent;
    }
    
}
