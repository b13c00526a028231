using GameEngine.HUD.Effects;
using Xen;

namespace GameEngine.HUD
{
	/// <summary>
	/// Class that will represent a text HUD element
	/// </summary>
	public abstract class HudEffectText : IHudEffect
	{
		/// <summary>
		/// Public field that is not assigned here, so it stays null until set.
		/// </summary>
		public HudTextComponent hsc;
	}
}
