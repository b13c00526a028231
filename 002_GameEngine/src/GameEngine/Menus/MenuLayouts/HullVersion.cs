/*
 * Four hull variants: credits, options, unlock game and post game.
 */
namespace GameEngine.Menus.MenuLayouts
{
	public enum HullVersion { CreditsHull, OptionsHull, UnlockGameHull, PostGameHull }
}
