/*
 * Nine GChipStateEnum values, ordered from Initial through fading and content steps to Disposable.
 */
namespace GameEngine.LOGiC
{
	public enum GChipStateEnum
	{
		Initial,
		FadingIn,
		WaitingForContent,
		ApplyingContent,
		DisplayigContent,
		RemovingContent,
		WaitingToFadeOut,
		FadingOut,
		Disposable
	}
}
