using Microsoft.Xna.Framework;

using Xen;
using Xen.Graphics;

namespace GameEngine.HUD.Effects
{
	/// <summary>
	/// Class that will apply a transformation on the color of an object
	/// </summary>
	public class BaseColorShift : HudEffectBase
	{
		/// <summary>
		/// These are the end points of the colour blend. The effect writes only hudComponent.Color.
		/// </summary>
		private Vector4 initialColor;
		private Vector4 finalColor;

		/// <summary class="Constructors">
		/// Class Constructor.
		/// The Effect will only force one time.
		/// </summary>
		public BaseColorShift(Vector4 initialColor, Vector4 finalColor, HudEffectsMotion motion, float duration) :
			this(initialColor, finalColor, null, motion, duration, false, 1) { }
		/// <summary>
		/// Class Constructor.
		/// The Effect will only force one time.
		/// </summary>
		public BaseColorShift(Vector4 initialColor, Vector4 finalColor, Curve curveMotion, float duration) :
			this(initialColor, finalColor, curveMotion, HudEffectsMotion.Smooth, duration, false, 1) { }
		/// <summary>
		/// Class Constructor.
		/// The Effect will be alive until the state prompt to it to be killed.
		/// </summary>
		public BaseColorShift(Vector4 initialColor, Vector4 finalColor, HudEffectsMotion motion, float duration, bool repeat) :
			this(initialColor, finalColor, null, motion, duration, repeat, 1) { }
		/// <summary>
		/// Class Constructor.
		/// The Effect will be alive until the state prompt to it to be killed.
		/// </summary>
		public BaseColorShift(Vector4 initialColor, Vector4 finalColor, Curve curveMotion, float duration,
			bool repeat) :
			this(initialColor, finalColor, curveMotion, HudEffectsMotion.Smooth, duration, repeat, 1) { }
		/// <summary>
		/// Class Constructor.
		/// The Effect will be alive for the specified number of times.
		/// </summary>
		public BaseColorShift(Vector4 initialColor, Vector4 finalColor, HudEffectsMotion motion, float duration, int timesToPerform) :
			this(initialColor, finalColor, null, motion, duration, false, timesToPerform) { }
		/// <summary>
		/// Class Constructor.
		/// The Effect will be alive for the specified number of times.
		/// </summary>
		public BaseColorShift(Vector4 initialColor, Vector4 finalColor, Curve curveMotion, float duration, int timesToPerform) :
			this(initialColor, finalColor, curveMotion, HudEffectsMotion.Smooth, duration, false, timesToPerform) { }

		/// <summary>
		/// Constructor that all the others delegate to.
		/// </summary>
		private BaseColorShift(Vector4 initialColor, Vector4 finalColor,
			Curve curveMotion, HudEffectsMotion motion, 
			float duration, bool repeat, int timesToPerform)
		{
			this.initialColor = initialColor;
			this.finalColor = finalColor;

			// The counters are read by HudBaseComponent.ProcessEffects. It decrements
			// timesToPerform after each finished run; repeat keeps the effect alive with no limit.
			this.elapsedTime = 0;

			this.duration = duration;
			this.repeat = repeat;
			this.timesToPerform = timesToPerform;
			
			this.effectMotion = motion;
			this.curveMotion = curveMotion;
		}
		public override bool applyEffect(UpdateState state)
		{
			if (!isCompleted)
			{
				// Progress is elapsedTime / duration, so duration must be greater than zero. For
				// example, 0.5 s into a 2 s effect gives 0.25.
				elapsedTime += state.DeltaTimeSeconds;

				Vector4 position;

				if (curveMotion == null)
				{
					// SmoothStep clamps progress to [0, 1] itself, while Lerp needs the Min to
					// stop past the final colour. The curve path passes progress unclamped, so
					// values past 1 follow the curve's own post-loop behaviour.
					if (effectMotion == HudEffectsMotion.Smooth)
						Vector4.SmoothStep(ref initialColor, ref finalColor, elapsedTime / duration, out position);
					else
						Vector4.Lerp(ref initialColor, ref finalColor, MathHelper.Min(elapsedTime / duration, 1), out position);

				}
				else
					Vector4.Lerp(ref initialColor, ref finalColor, curveMotion.Evaluate(elapsedTime / duration), out position);

				hudComponent.Color = position;

				// The last frame can pass duration. The clamped paths still land exactly on
				// finalColor.
				isCompleted = elapsedTime >= duration;
			}

			return isCompleted;
		}

		public override void resetEffect()
		{
			// This lets ProcessEffects run the same instance again for repeats.
			elapsedTime = 0;
			isCompleted = false;
		}
	}
}
