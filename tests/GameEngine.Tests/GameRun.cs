using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using EasyStorage;
using Microsoft.Xna.Framework.Input;
using Xen.Input.State;
using PuzzleSimple;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameEngine.Tests
{
	/// <summary>
	/// Starts the game in this process as Program.Main does, and plays a script on player one's
	/// keyboard, one step a frame, then shuts the game down. Saves go to a folder of the run's own.
	/// </summary>
	public sealed class GameRun
	{
		/// <summary>
		/// Each step is polled once a frame until it returns true; then the next step starts.
		/// </summary>
		readonly List<KeyValuePair<string, Func<bool>>> _steps = new List<KeyValuePair<string, Func<bool>>>();
		readonly HashSet<Keys> _held = new HashSet<Keys>();
		readonly Stopwatch _clock = new Stopwatch();
		int _step;
		double _stepStarted;
		string _failure;

		public GameRun(string saveFolder = null)
		{
			SaveFolder = saveFolder ?? NewSaveFolder();
		}

		/// <summary>A folder of its own for one test's saves.</summary>
		public static string NewSaveFolder()
		{
			return Path.Combine(Path.GetTempPath(), "puzzled-test-" + Guid.NewGuid().ToString("N"));
		}

		public string SaveFolder { get; private set; }

		/// <summary>Seconds a step may wait before the run fails.</summary>
		public double StepTimeout = 60;

		public GameRun Do(string what, Func<bool> step)
		{
			_steps.Add(new KeyValuePair<string, Func<bool>>(what, step));
			return this;
		}

		public GameRun Do(Action action)
		{
			return Do(action.Method.Name, () => { action(); return true; });
		}

		public GameRun WaitUntil(string what, Func<bool> condition)
		{
			return Do(what, condition);
		}

		public GameRun Wait(double seconds)
		{
			double until = -1;
			return Do("wait " + seconds + " s", () =>
			{
				// The end time is fixed on the first poll, so the wait counts from when the step
				// is reached, not from when the script was built.
				if (until < 0)
					until = _clock.Elapsed.TotalSeconds + seconds;
				return _clock.Elapsed.TotalSeconds >= until;
			});
		}

		/// <summary>Holds the keys for a few frames, then lets them go for a few frames.</summary>
		public GameRun Press(params Keys[] keys)
		{
			return Hold(0.1, keys);
		}

		public GameRun Hold(double seconds, params Keys[] keys)
		{
			return Down(keys).Wait(seconds).Up(keys);
		}

		/// <summary>Holds the keys down until <see cref="Up"/> lets them go.</summary>
		public GameRun Down(params Keys[] keys)
		{
			return Do("hold " + string.Join("+", keys), () => { _held.UnionWith(keys); return true; });
		}

		/// <summary>Lets the keys go for a few frames.</summary>
		public GameRun Up(params Keys[] keys)
		{
			// Each Up call has its own counter. The step finishes on its fourth poll, so the keys
			// stay released for several frames.
			int frame = 0;
			return Do("let go " + string.Join("+", keys), () =>
			{
				_held.ExceptWith(keys);
				return ++frame > 3;
			});
		}

		/// <summary>
		/// Installed as the keyboard source, so the game calls this once a frame. A frame advances
		/// at most one step.
		/// </summary>
		KeyboardState NextFrame()
		{
			if (_failure == null && _step < _steps.Count)
			{
				KeyValuePair<string, Func<bool>> step = _steps[_step];
				if (step.Value())
				{
					_step++;
					_stepStarted = _clock.Elapsed.TotalSeconds;
				}
				else if (_clock.Elapsed.TotalSeconds - _stepStarted > StepTimeout)
				{
					// Naming the game state and menu screen shows where the game stalled.
					_failure = "timed out at step " + _step + ": " + step.Key + " (" + Core.GameStateManager.CurrentGameState.GetType().Name
						+ ", " + Core.MenuManager.CurrentScreen.GetType().Name + " " + Core.MenuManager.CurrentScreen.MenuState + ")";
				}
			}
			// Shutdown is asked only once. On success it is skipped if the game is already
			// shutting down; on failure it is asked regardless.
			if ((_failure != null || _step == _steps.Count) && !Core.HasShutDown && !_shutdownAsked
				&& (_failure != null || !Core.IsShuttingDown))
			{
				_shutdownAsked = true;
				Core.GameEngine.Shutdown();
			}
			return new KeyboardState(new List<Keys>(_held).ToArray());
		}

		bool _shutdownAsked;

		/// <summary>Runs the program; returns when it has ended.</summary>
		public void Run()
		{
			EasyStorageSettings.SaveFolder = SaveFolder;
			// Set before Main runs and restored in finally, so any later run in this context reads
			// the real keyboard.
			KeyboardInputState.Source = NextFrame;
			_clock.Start();
			try
			{
				MethodInfo main = typeof(global::GameEngine.GameEngine).Assembly.EntryPoint;
				main.Invoke(null, new object[] { new string[0] });
			}
			catch (TargetInvocationException e)
			{
				// Rethrows the game's own exception with its original stack instead of the
				// reflection wrapper.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			finally
			{
				KeyboardInputState.Source = Keyboard.GetState;
			}
			// Checked after Main returns. The step count catches a game that ended before the
			// script finished.
			Assert.True(_failure == null, _failure);
			Assert.True(_step == _steps.Count, "the game ended at step " + _step + " of " + _steps.Count);
		}

		/// <summary>
		/// The game keeps its state in statics, as a program that runs once a process may. Called first
		/// in a test, this runs that test again in a load context of its own, with fresh copies of the game
		/// and its libraries, and answers true; inside that context it answers false.
		/// </summary>
		public static bool RunIsolated()
		{
			// Inside a fresh context the assembly is not in Default, so the test body runs there.
			if (AssemblyLoadContext.GetLoadContext(typeof(GameRun).Assembly) != AssemblyLoadContext.Default)
				return false;
			// Frame 1 is the caller, so this must be called directly from the test method.
			MethodBase test = new StackFrame(1).GetMethod();
			InFreshContext(test.DeclaringType, test.Name);
			return true;
		}

		/// <summary>Runs a method of a test class in a load context of its own (a new start of the program).</summary>
		public static void InFreshContext(Type testClass, string method, params object[] args)
		{
			// Every call makes a new context, so each run starts with fresh statics. The method
			// may be private.
			Assembly copy = new FreshContext().LoadFromAssemblyPath(typeof(GameRun).Assembly.Location);
			Type type = copy.GetType(testClass.FullName);
			try
			{
				type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(Activator.CreateInstance(type), args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		sealed class FreshContext : AssemblyLoadContext
		{
			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(Path.GetDirectoryName(typeof(GameRun).Assembly.Location), name.Name + ".dll");
				// xunit and anything not beside the test assembly fall back to the default
				// context, so Assert types match the runner's.
				if (name.Name.StartsWith("xunit") || !File.Exists(path))
					return null;
				return LoadFromAssemblyPath(path);
			}
		}

		/// <summary>A non-public field or property of one of the game's objects, read for a check.</summary>
		public static T Field<T>(object owner, string name)
		{
			// Walks base types because private members of a base class are not returned for a
			// derived type. At each level a field is tried before a property.
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
					return (T)field.GetValue(owner);
				PropertyInfo property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (property != null)
					return (T)property.GetValue(owner);
			}
			throw new MissingFieldException(owner.GetType().Name, name);
		}

		/// <summary>The texts of the announces the game shows now.</summary>
		public static List<string> Announces
		{
			get
			{
				List<string> texts = new List<string>();
				foreach (GameObjectDrawable drawable in Field<List<GameObjectDrawable>>(Core.GlobalManager, "listDrawable"))
				{
					if (drawable is GlobalComponents.HudAnnounce)
					{
						foreach (string part in new[] { "_hudText", "_hudTextScore", "_hudTextScoreTime" })
						{
							HUD.HudTextComponent text = Field<HUD.HudTextComponent>(drawable, part);
							if (text != null)
								texts.Add(TextOf(text._superSpriteText));
						}
					}
				}
				return texts;
			}
		}

		/// <summary>The text a sprite text of the game holds.</summary>
		public static string TextOf(SuperSpriteText text)
		{
			return Field<Xen.Ex.Graphics2D.TextElement>(text, "_textElement").Text.ToString();
		}

		public static bool Announced(string text)
		{
			return Announces.Exists(a => a.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		/// <summary>The game object of this type now in the game world, if any.</summary>
		public static T InWorld<T>() where T : GameObjectDrawable
		{
			foreach (GameObjectDrawable drawable in Core.GameWorld.ListDrawable)
				if (drawable is T)
					return (T)drawable;
			return null;
		}

		/// <summary>The puzzle grid now in the game world, if any.</summary>
		public static PuzzleSimple.Grid Grid
		{
			get
			{
				foreach (GameObjectDrawable drawable in Core.GameWorld.ListDrawable)
					if (drawable is PuzzleSimple.PuzzleSimple)
						return Field<PuzzleSimple.Grid>(drawable, "grid");
				return null;
			}
		}

		/// <summary>From the main menu: Play, then Start with the Play menu's current settings.</summary>
		public GameRun StartPuzzle(params Keys[] playMenuKeys)
		{
			Press(Keys.A).WaitUntil("play menu", () => Core.MenuManager.CurrentScreen == AllMenus.PlayMenu);
			foreach (Keys key in playMenuKeys)
				Press(key);
			return Press(Keys.A).Press(Keys.A)
				.WaitUntil("puzzle shown", () => Core.GameStateManager.CurrentGameState == GameState.Play
					&& Grid != null && Grid.GridState == GridState.Start);
		}

		/// <summary>On a new puzzle: B cancels the first-puzzle tutorial, A scrambles.</summary>
		public GameRun Scramble()
		{
			return Press(Keys.B).Press(Keys.A).WaitUntil("scrambled", () => Grid.GridState == GridState.Play);
		}

		/// <summary>Presses the keys that put every chip of a scrambled grid back in its place, one swap at a time.</summary>
		public GameRun SolveGrid()
		{
			return Do("solve", () =>
			{
				// A key is held for one frame, then released with two idle frames before the next
				// one. _pause starts at zero, so the first poll acts at once.
				if (_held.Count > 0 || --_pause > 0)
				{
					_held.Clear();
					return false;
				}
				_pause = 3;
				PuzzleSimple.Grid grid = Grid;
				if (grid.GridState != GridState.Play)
					return true;
				List<PuzzleSimple.Chip> chips = new List<PuzzleSimple.Chip>(grid.chipList);
				// Orders chips by correct Y descending, then X ascending, and fixes the first
				// misplaced one in that order.
				chips.Sort((a, b) => a.correctGridPosition.Y != b.correctGridPosition.Y
					? b.correctGridPosition.Y - a.correctGridPosition.Y : a.correctGridPosition.X - b.correctGridPosition.X);
				PuzzleSimple.Chip chip = chips.Find(c => c.gridPosition != c.correctGridPosition);
				if (chip == null)
					return false;
				PuzzleSimple.Chip selected = Field<PuzzleSimple.Chip>(grid, "selectedChip");
				Microsoft.Xna.Framework.Point from = selected.gridPosition, to = chip.gridPosition;
				if (selected != chip)
				{
					// Moves the selection one cell toward the chip, X before Y. This assumes Up
					// raises Y.
					_held.Add(from.X < to.X ? Keys.Right : from.X > to.X ? Keys.Left : from.Y < to.Y ? Keys.Up : Keys.Down);
					return false;
				}
				Microsoft.Xna.Framework.Point target = chip.correctGridPosition;
				// A with a direction moves the selected chip one cell toward its correct place.
				_held.Add(Keys.A);
				_held.Add(to.X < target.X ? Keys.Right : to.X > target.X ? Keys.Left : to.Y < target.Y ? Keys.Up : Keys.Down);
				return false;
			});
		}

		int _pause;

		/// <summary>Waits until the screen is shown and its transition is over, so that it takes input.</summary>
		public GameRun WaitForMenu(Func<MenuScreen> screen)
		{
			return WaitUntil("menu", () => Core.MenuManager.CurrentScreen == screen()
				&& screen().MenuState == MenuState.Active
				&& Core.GameStateManager.CurrentGameState != GameState.TransitionToMenu
				&& Core.GameStateManager.CurrentGameState != GameState.Transition);
		}

		/// <summary>Up Up Down Down Left Right Left Right B A.</summary>
		public GameRun EnterTheCode()
		{
			return Press(Keys.Up).Press(Keys.Up).Press(Keys.Down).Press(Keys.Down)
				.Press(Keys.Left).Press(Keys.Right).Press(Keys.Left).Press(Keys.Right)
				.Press(Keys.B).Press(Keys.A);
		}

		/// <summary>From the title screen: Start signs in a profile, Start again leads to the main menu.</summary>
		public GameRun ToMainMenu()
		{
			// GameStateManager may still be null on the first frames.
			return WaitUntil("intro shown", () => Core.GameStateManager != null && Core.GameStateManager.CurrentGameState == GameState.Intro)
				.Press(Keys.Enter)
				.WaitUntil("profile signed in", () => Core.SessionManager.LocalPlayers.Count == 1)
				.Press(Keys.Enter)
				.WaitUntil("main menu", () => Core.GameStateManager.CurrentGameState == GameState.Menu
					&& Core.MenuManager.CurrentScreen == AllMenus.MainMenu);
		}
	}
}
