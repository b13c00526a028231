/*
 * Xen application that hosts the game. Initialise creates the camera and a screen draw target
 * cleared to white, then builds and initialises Core. Each update pumps the gamer-services and
 * framework dispatchers and runs Core's pre, main and post update passes. When Core is shutting
 * down and the state transition is complete, pending storage work is flushed, Core's draw
 * components are detached, HasShutDown is set and the application shuts down. From then on Update
 * does nothing and Frame only draws the screen target.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Camera;
using Xen.Graphics;

namespace GameEngine
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public class GameEngine : Xen.Application
	{
		public GraphicsDeviceManager GraphicsDeviceManager;
		public RenderTargetUsage RenderTargetUsage;
		public DrawTargetScreen DrawTargetScreen;
		public Camera3D Camera;

		protected override void Initialise()
		{
			Camera						 = new Camera3D();
			DrawTargetScreen			 = new DrawTargetScreen(Camera);
			DrawTargetScreen.ClearBuffer.ClearColour = Color.White;

			// Initializes gamer services objects
			GamerServicesDispatcher.Update();

			// Build classes
			Core.Build(this);
			// Build must come before Initialize, because Build is what receives the application
			// instance.
			Core.Initialize();
		}

		protected override bool ApplicationRequiresGamerServices
		{
			get
			{
				return true;
			}
		}

		protected override void Update(UpdateState state)
		{
			if (Core.HasShutDown)
			{
			}
			else
			{
				GamerServicesDispatcher.Update();
				Microsoft.Xna.Framework.FrameworkDispatcher.Update();

				// Execute update calculations
				Core.PreUpdate(state);
				Core.Update(state);
				Core.PostUpdate(state);

				if (Core.IsShuttingDown && GameState.Transition.IsComplete)
				{
					// Pending storage operations are flushed first, so saves finish before the
					// components are detached and Shutdown is called.
					Core.StorageManager.DoPendingOperations();

					// Remove drawcomponents
					DrawTargetScreen.Remove(Core.GlobalManager);
					DrawTargetScreen.Remove(Core.GraphicsEngine);
					DrawTargetScreen.Remove(Core.MenuGraphics);

					Core.HasShutDown = true;
					Shutdown();
				}
			}
		}

		protected override void Frame(FrameState state)
		{
			if (Core.HasShutDown)
			{
				// The three Core components have been removed from the target by now, so this
				// draws only what is left on it.
				DrawTargetScreen.Draw(state);
			}
			else
			{
				Core.Draw(state);
				DrawTargetScreen.Draw(state);
			}
		}

		protected override void SetupGraphicsDeviceManager(GraphicsDeviceManager graphics, ref RenderTargetUsage presentation)
		{
			GraphicsDeviceManager = graphics;
			RenderTargetUsage = presentation;

			// GraphicsEngine receives the stored copies by reference and may adjust them before
			// the base setup runs.
			GraphicsEngine.SetupGraphicsDeviceManager(ref GraphicsDeviceManager, ref RenderTargetUsage);

			base.SetupGraphicsDeviceManager(graphics, ref presentation);
		}

		protected override void LoadContent(ContentState state)
		{
		}
	}
}
