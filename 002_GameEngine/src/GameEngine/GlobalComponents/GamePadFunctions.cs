/*
 * Internal list of fifteen gamepad controls: face buttons, Back, Start, shoulders, stick clicks,
 * DPad, triggers and sticks.
 */
using Xen.Input;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.GlobalComponents
{
	enum GamePadFunctions { A, B, X, Y, Back, Start,
							LeftShoulder, RightShoulder, LeftStickClick,
							RightStickClick, DPad, LeftTrigger, 
							RightTrigger, LeftStick, RightStick
	}
}
