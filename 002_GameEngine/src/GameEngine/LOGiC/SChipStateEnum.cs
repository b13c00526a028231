/*
 * Nine SChipStateEnum values, ordered from Initial through fading and content steps to Disposable.
 */
namespace GameEngine.LOGiC
{
	public enum SChipStateEnum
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
