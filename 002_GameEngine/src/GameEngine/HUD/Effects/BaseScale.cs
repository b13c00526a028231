using Microsoft.Xna.Framework;

using Xen;
using Xen.Graphics;

namespace GameEngine.HUD.Effects
{
	/// <summary>
	/// Class that will apply a transformation on the scale of an object
	/// </summary>
	public class BaseScale : HudEffectBase
	{
		/// <summary>
		/// The effect writes hudComponent.Scale directly. Size is UnscaledSize × Scale, so the size
		/// used for anchoring changes too.
		/// </summary>
		private Vector2 initialScale;
		private Vector2 targetScale;

		/// <summary class="Constructors">
		/// Class Constructor.
		/// The Effect will only force one time.
		/// </summary>
		public BaseScale(Vector2 initialScale, Vector2 targetScale, HudEffectsMotion motion, float duration) :
			this(initialScale, targetScale, motion, null, duration, false, 1) { }
		/// <summary>
		/// Class Constructor.
		/// The Effect will only force one time.
		/// </summary>
		public BaseScale(Vector2 initialScale, Vector2 targetScale, Curve curveMotion, float duration) :
			this(initialScale, targetScale, HudEffectsMotion.Smooth, curveMotion, duration, false, 1) { }
		/// <summary>
		/// Class Constructor.
		/// The Effect will be alive until the state prompt to it to be killed.
		/// </summary>
		public BaseScale(Vector2 initialScale, Vector2 targetScale, HudEffectsMotion motion, float duration, bool repeat) :
			this(initialScale, targetScale, motion, null, duration, repeat, 1) { }
		/// <summary>
		/// Class Constructor.
		/// The Effect will be alive until the state prompt to it to be killed.
		/// </summary>
		public BaseScale(Vector2 initialScale, Vector2 targetScale, Curve curveMotion, float duration,
			bool repeat) :
			this(initialScale, targetScale, HudEffectsMotion.Smooth, curveMotion, duration, repeat, 1) { }
		/// <summary>
		/// Class Constructor.
		/// The Effect will be alive for the specified number of times.
		/// </summary>
		public BaseScale(Vector2 initialScale, Vector2 targetScale, HudEffectsMotion motion, float duration, int timesToPerform) :
			this(initialScale, targetScale, motion, null, duration, false, timesToPerform) { }
		/// <summary>
		/// Class Constructor.
		/// The Effect will be alive for the specified number of times.
		/// </summary>
		public BaseScale(Vector2 initialScale, Vector2 targetScale, Curve curveMotion, float duration, int timesToPerform) :
			this(initialScale, targetScale, HudEffectsMotion.Smooth, curveMotion, duration, false, timesToPerform) { }

		/// <summary>
		/// Constructor that all the others delegate to.
		/// </summary>
		private BaseScale(Vector2 initialScale, Vector2 targetScale, 
			HudEffectsMotion motion, Curve curveMotion, 
			float duration, bool repeat, int timesToPerform)
		{
			// timesToPerform and repeat are consumed by HudBaseComponent.ProcessEffects.
			this.elapsedTime = 0;

			this.duration = duration;
			this.repeat = repeat;
			this.timesToPerform = timesToPerform;

			this.initialScale = initialScale;
			this.targetScale = targetScale;

			this.effectMotion = motion;
			this.curveMotion = curveMotion;
		}
		public override bool applyEffect(UpdateState state)
		{
			if (!isCompleted)
			{
				// Progress is elapsedTime / duration, so duration must be greater than zero. For
				// example, (1,1) to (2,2) linear over 1 s gives (1.5,1.5) at 0.5 s.
				elapsedTime += state.DeltaTimeSeconds;

				if (curveMotion == null)
				{
					// SmoothStep clamps progress itself, and Lerp is capped with Min. Both end
					// exactly on targetScale.
					if (effectMotion == HudEffectsMotion.Smooth)
						Vector2.SmoothStep(ref initialScale, ref targetScale, elapsedTime / duration, out hudComponent.Scale);
					else
						Vector2.Lerp(ref initialScale, ref targetScale, MathHelper.Min(elapsedTime / duration, 1), out hudComponent.Scale);
				}
				else
					Vector2.Lerp(ref initialScale, ref targetScale, curveMotion.Evaluate(elapsedTime / duration), out hudComponent.Scale);

				// Completion depends on time only, even on the curve path.
				isCompleted = elapsedTime >= duration;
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
