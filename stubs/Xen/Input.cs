// Stand-in for Xen's input (Xen.Input): reads MonoGame's GamePad and Keyboard once a frame.
// The keyboard drives player one's pad: arrows = D-pad, A/B/X/Y keys = A/B/X/Y, Enter = Start,
// Backspace = Back, Q/E = shoulders, Z/C = triggers, I/J/K/L = right stick.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xen.Input.State;

namespace Xen.Input.State
{
	/// <summary>One button's state this frame, with its history.</summary>
	public struct Button
	{
		bool _down, _wasDown;
		float _duration, _previousDuration;

		public bool IsDown { get { return _down; } }
		public bool OnPressed { get { return _down && !_wasDown; } }
		public bool OnReleased { get { return !_down && _wasDown; } }
		public float DownDuration { get { return _down ? _duration : OnReleased ? _previousDuration : 0; } }

		/// <summary>True when pressed, then again every <paramref name="repeatRate"/> seconds once held past <paramref name="initialDelay"/>.</summary>
		public bool OnPressedRepeats(float initialDelay, float repeatRate)
		{
			if (OnPressed)
				return true;
			if (!_down || _duration < initialDelay || repeatRate <= 0)
				return false;
			return Math.Floor((_duration - initialDelay) / repeatRate) != Math.Floor((_previousDuration - initialDelay) / repeatRate)
				|| _previousDuration < initialDelay;
		}

		internal void Set(bool down, float deltaSeconds)
		{
			_wasDown = _down;
			_previousDuration = _duration;
			_down = down;
			_duration = down ? (_wasDown ? _duration + deltaSeconds : 0) : 0;
		}
	}

	public class InputButtonList
	{
		internal Button[] All = new Button[24];

		public Button A { get { return All[0]; } }
		public Button B { get { return All[1]; } }
		public Button X { get { return All[2]; } }
		public Button Y { get { return All[3]; } }
		public Button Start { get { return All[4]; } }
		public Button Back { get { return All[5]; } }
		public Button DpadUp { get { return All[6]; } }
		public Button DpadDown { get { return All[7]; } }
		public Button DpadLeft { get { return All[8]; } }
		public Button DpadRight { get { return All[9]; } }
		public Button LeftShoulder { get { return All[10]; } }
		public Button RightShoulder { get { return All[11]; } }
		public Button LeftTrigger { get { return All[12]; } }
		public Button RightTrigger { get { return All[13]; } }
		public Button LeftStickClick { get { return All[14]; } }
		public Button RightStickClick { get { return All[15]; } }
		public Button LeftStickUp { get { return All[16]; } }
		public Button LeftStickDown { get { return All[17]; } }
		public Button LeftStickLeft { get { return All[18]; } }
		public Button LeftStickRight { get { return All[19]; } }
		public Button RightStickUp { get { return All[20]; } }
		public Button RightStickDown { get { return All[21]; } }
		public Button RightStickLeft { get { return All[22]; } }
		public Button RightStickRight { get { return All[23]; } }
	}

	public class ThumbStickList
	{
		public Vector2 LeftStick { get; internal set; }
		public Vector2 RightStick { get; internal set; }
	}

	public class InputState
	{
		public InputButtonList Buttons { get; private set; }
		public ThumbStickList ThumbSticks { get; private set; }
		public bool IsConnected { get; internal set; }

		internal InputState()
		{
			Buttons = new InputButtonList();
			ThumbSticks = new ThumbStickList();
		}

		internal void Update(GamePadState pad, bool[] keys, float delta)
		{
			const float stick = 0.5f;
			GamePadButtons b = pad.Buttons;
			GamePadDPad d = pad.DPad;
			Vector2 left = pad.ThumbSticks.Left, right = pad.ThumbSticks.Right;
			if (keys[20]) right.Y = 1;
			if (keys[21]) right.Y = -1;
			if (keys[22]) right.X = -1;
			if (keys[23]) right.X = 1;
			bool[] down =
			{
				b.A == ButtonState.Pressed, b.B == ButtonState.Pressed, b.X == ButtonState.Pressed, b.Y == ButtonState.Pressed,
				b.Start == ButtonState.Pressed, b.Back == ButtonState.Pressed,
				d.Up == ButtonState.Pressed, d.Down == ButtonState.Pressed, d.Left == ButtonState.Pressed, d.Right == ButtonState.Pressed,
				b.LeftShoulder == ButtonState.Pressed, b.RightShoulder == ButtonState.Pressed,
				pad.Triggers.Left > stick, pad.Triggers.Right > stick,
				b.LeftStick == ButtonState.Pressed, b.RightStick == ButtonState.Pressed,
				left.Y > stick, left.Y < -stick, left.X < -stick, left.X > stick,
				right.Y > stick, right.Y < -stick, right.X < -stick, right.X > stick
			};
			for (int i = 0; i < down.Length; i++)
				Buttons.All[i].Set(down[i] || keys[i], delta);
			ThumbSticks.LeftStick = left;
			ThumbSticks.RightStick = right;
		}
	}

	public class KeyStateList
	{
		readonly Dictionary<Keys, Button> _keys = new Dictionary<Keys, Button>();

		public Button this[Keys key]
		{
			get
			{
				Button button;
				_keys.TryGetValue(key, out button);
				return button;
			}
		}

		internal void Update(KeyboardState state, float delta)
		{
			foreach (Keys key in state.GetPressedKeys())
				if (!_keys.ContainsKey(key))
					_keys.Add(key, new Button());
			foreach (Keys key in new List<Keys>(_keys.Keys))
			{
				Button button = _keys[key];
				button.Set(state.IsKeyDown(key), delta);
				_keys[key] = button;
			}
		}
	}

	public class KeyboardInputState
	{
		/// <summary>Where the keyboard is read from each frame (MonoGame's keyboard).</summary>
		public static Func<KeyboardState> Source = Keyboard.GetState;

		internal KeyboardState Current;

		public KeyStateList KeyState { get; private set; }

		internal KeyboardInputState()
		{
			KeyState = new KeyStateList();
		}

		internal void Update(float delta)
		{
			Current = Source();
			KeyState.Update(Current, delta);
		}
	}
}

namespace Xen.Input
{
	public class PlayerInput
	{
		public InputState InputState { get; private set; }

		internal PlayerInput()
		{
			InputState = new InputState();
		}
	}

	public class PlayerInputCollection
	{
		/// <summary>Keys that stand for player one's buttons, in the order of <see cref="InputButtonList"/>.</summary>
		static readonly Keys[] KeyMap =
		{
			Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Enter, Keys.Back, Keys.Up, Keys.Down, Keys.Left, Keys.Right,
			Keys.Q, Keys.E, Keys.Z, Keys.C, Keys.None, Keys.None, Keys.None, Keys.None, Keys.None, Keys.None,
			Keys.I, Keys.K, Keys.J, Keys.L
		};

		readonly PlayerInput[] _players = { new PlayerInput(), new PlayerInput(), new PlayerInput(), new PlayerInput() };

		public PlayerInput this[PlayerIndex index] { get { return _players[(int)index]; } }
		public PlayerInput this[int index] { get { return _players[index]; } }

		internal void Update(float delta, KeyboardInputState keyboard)
		{
			for (int i = 0; i < 4; i++)
			{
				GamePadState pad = GamePad.GetState((PlayerIndex)i);
				bool[] keys = new bool[KeyMap.Length];
				if (i == 0)
					for (int k = 0; k < KeyMap.Length; k++)
						keys[k] = KeyMap[k] != Keys.None && keyboard.Current.IsKeyDown(KeyMap[k]);
				_players[i].InputState.IsConnected = pad.IsConnected || i == 0;
				_players[i].InputState.Update(pad, keys, delta);
			}
		}
	}
}
