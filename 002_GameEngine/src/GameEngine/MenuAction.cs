/*
 * Declares menu input actions, menu states and transition kinds, match progress states, and the
 * Shuffle, Sequential and RepeatOne play modes.
 */
namespace GameEngine
{
	public enum MenuAction { Up, Down, Right, Left, Accept, Cancel, Back }

	public enum MenuState { Entering, Active, Exiting, Inactive, Done }

	public enum MenuTransitionType { TransitionTo, AddOnTop, RemoveFromTop };

	public enum MatchStateInfo { NotInMatch, PreStart, Playing, Complete, Finished }

	public enum PlayMode { Shuffle, Sequential, RepeatOne }
}
