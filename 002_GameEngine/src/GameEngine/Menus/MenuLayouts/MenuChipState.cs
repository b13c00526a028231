/*
 * Four menu chip states: Normal, InFocus, Special and WaitingForNormalization.
 */
namespace GameEngine.Menus.MenuLayouts
{
	public enum MenuChipState
	{ 
		Normal,
		InFocus,
		Special,
		WaitingForNormalization
	}
}
