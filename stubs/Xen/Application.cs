// Stand-in for the Xen graphics library (Xen.Application and its update loop), written for this
// project from its callers. It runs a real MonoGame Game loop: Initialise, LoadContent, Update,
// Frame and Shutdown, the UpdateManager, the content register and the task pool do their work;
// drawing itself is inert (see Draw.cs).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xen.Input;
using Xen.Input.State;
using Xen.Threading;

namespace Xen
{
	/// <summary>Update rates an <see cref="IUpdate"/> asks for; every value but Terminate keeps it updating each frame.</summary>
	public enum UpdateFrequency
	{
		OncePerFrame, OncePerFrameAsync, FullUpdate60hz, FullUpdate60hzAsync, HalfUpdate30hz, HalfUpdate30hzAsync,
		PartialUpdate15hz, PartialUpdate10hz, PartialUpdate5hz, PartialUpdate1hz, Async, Terminate,
		Continuous, Fixed, Full, Immediate, Medium, Normal, Run, Step, Stop, Trickle, VariableTimeStep
	}

	public interface IUpdate
	{
		UpdateFrequency Update(UpdateState state);
	}

	/// <summary>Calls every added <see cref="IUpdate"/> once a frame until it answers Terminate.</summary>
	public class UpdateManager
	{
		readonly List<IUpdate> _items = new List<IUpdate>();

		public void Add(IUpdate item)
		{
			_items.Add(item);
		}

		internal void Update(UpdateState state)
		{
			// Every item is called each frame whatever rate it returned, while Xen's UpdateManager
			// calls an item at the rate it returns, so a HalfUpdate30hz item gets about half as
			// many calls there as a OncePerFrame one.
			foreach (IUpdate item in _items.ToArray())
			{
				if (item.Update(state) == UpdateFrequency.Terminate)
					_items.Remove(item);
			}
		}
	}

	public class UpdateState
	{
		internal UpdateState(Application application)
		{
			Application = application;
			PlayerInput = new PlayerInputCollection();
			KeyboardState = new KeyboardInputState();
		}

		internal readonly Application Application;
		public float DeltaTimeSeconds { get; internal set; }
		public long DeltaTimeTicks { get; internal set; }
		public float TotalTimeSeconds { get; internal set; }
		public long TotalTimeTicks { get; internal set; }
		public PlayerInputCollection PlayerInput { get; private set; }
		public KeyboardInputState KeyboardState { get; private set; }

		internal void Tick(GameTime time)
		{
			DeltaTimeTicks = time.ElapsedGameTime.Ticks;
			TotalTimeTicks = time.TotalGameTime.Ticks;
			DeltaTimeSeconds = (float)time.ElapsedGameTime.TotalSeconds;
			TotalTimeSeconds = (float)time.TotalGameTime.TotalSeconds;
			KeyboardState.Update(DeltaTimeSeconds);
			PlayerInput.Update(DeltaTimeSeconds, KeyboardState);
		}
	}

	public class FrameState
	{

		public float DeltaTimeSeconds { get; internal set; }
		public float ApproximateFrameRate { get; internal set; }
	}

	/// <summary>Only the target of an alias in the project.</summary>
	public class Resource
	{
	}

	public abstract class Application : IDisposable
	{
		Host _game;
		UpdateState _updateState;
		FrameState _frameState;

		internal static Application Current;

		public ContentRegister Content { get; private set; }
		public UpdateManager UpdateManager { get; private set; }
		public ThreadPool ThreadPool { get; private set; }
		public GameComponentCollection XnaComponents { get { return _game.Components; } }
		internal GraphicsDevice Device { get { return _game.GraphicsDevice; } }
		internal ContentManager ContentManager { get; private set; }

		protected Application()
		{
			UpdateManager = new UpdateManager();
			ThreadPool = new ThreadPool();
		}

		protected virtual bool ApplicationRequiresGamerServices { get { return false; } }

		protected abstract void Initialise();

		protected virtual void LoadContent(ContentState state)
		{
		}

		protected abstract void Update(UpdateState state);

		protected abstract void Frame(FrameState state);

		protected virtual void SetupGraphicsDeviceManager(GraphicsDeviceManager graphics, ref RenderTargetUsage presentation)
		{
		}

		/// <summary>Opens the window and runs the loop until <see cref="Shutdown"/>.</summary>
		public void Run()
		{
			Current = this;
			_game = new Host(this);
			_game.Run();
		}

		public void Shutdown()
		{
			_game.Exit();
		}

		public void Dispose()
		{
			if (_game != null)
				_game.Dispose();
			_game = null;
		}

		sealed class Host : Game
		{
			readonly Application _application;
			readonly GraphicsDeviceManager _graphics;

			public Host(Application application)
			{
				_application = application;
				_graphics = new GraphicsDeviceManager(this);
				RenderTargetUsage usage = RenderTargetUsage.PlatformContents;
				application.SetupGraphicsDeviceManager(_graphics, ref usage);
			}

			protected override void Initialize()
			{
				base.Initialize();
				if (_application.ApplicationRequiresGamerServices)
					GamerServicesDispatcher.Initialize(Services);
				_application.ContentManager = new ContentManager(Services, "Content");
				_application.Content = new ContentRegister(_application);
				_application._updateState = new UpdateState(_application);
				_application._frameState = new FrameState();
				_application.Initialise();
				_application.LoadContent(new ContentState(_application));
			}

			protected override void Update(GameTime gameTime)
			{
				base.Update(gameTime);
				_application._updateState.Tick(gameTime);
				_application.ThreadPool.RunQueued();
				_application.Update(_application._updateState);
				_application.UpdateManager.Update(_application._updateState);
			}

			protected override void Draw(GameTime gameTime)
			{
				float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
				_application._frameState.DeltaTimeSeconds = delta;
				_application._frameState.ApproximateFrameRate = delta > 0 ? 1 / delta : 0;
				_application.Frame(_application._frameState);
				base.Draw(gameTime);
			}
		}
	}
}
