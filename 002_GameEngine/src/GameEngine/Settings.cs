/*
 * Shared setting enums: sizes, network types, player counts, puzzle kinds, difficulty, object
 * bases and classes, anchor points, HUD states and smoothing types.
 */
using Xen.Graphics;

namespace GameEngine
{
	// settings enum
	public enum SizeEnum { Tiny, Small, Medium, Large, Huge }
	
	public enum NetworkType { NetworkLocal, NetworkSystemLink, NetworkLive }	

	public enum LevelPlayersType { TwoPlayers, FourPlayers }

	public enum PuzzleType { Simple, Double, Cubiks, Gallery, Stats }

	public enum Dificulty { Easy, Normal, Hard }

	public enum GameObjectBase { GameObject, GameObjectDrawable, GameObjectPhysical }

	public enum GameObjectType { None, Count }

	public enum GameObjectClass { None, Ball, Wall, PadSlot, NumberOfItems }

	/// <summary>
	/// Nine anchor points; the texture helpers use Left, Right, Top and similar values to place
	/// their text sprites.
	/// </summary>
	public enum AnchorPoint { BottomLeft, Bottom, BottomRight, Left, Center, Right, TopRight, Top, TopLeft }

	public enum HudState { Paused, Starting, Playing, Ending, Done }

	public enum SmoothType { Linear, EaseIn, EaseOut, EaseInOut, Continuous }
}
