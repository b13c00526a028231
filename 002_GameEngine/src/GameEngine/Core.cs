/*
 * Acts as the static hub that creates, starts, updates and draws every engine service in one fixed
 * order, with shared flags choosing which parts run each frame. Build must run first, because
 * Initialize, Update, PreUpdate, PostUpdate, Draw and the DrawMenu/DrawGame properties all reach
 * through the fields it fills. Each frame, PreUpdate prepares queued objects and physics, Update
 * advances the services, and PostUpdate finishes world and physics work. Game states and menus
 * write the Update/Draw/Input flags, and Update reads them to gate the menu and game branches.
 */
using Xen;
using Xen.Graphics;
using Xen.Ex.Graphics;
using GameEngine.Achievements;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
    public static class Core
    {
#region Core Fields

        //Core should handle the updating and drawing of the menu and the game
        public static bool DrawMenu
        {
            // Holds no flag of its own: it reads and writes the menu renderer's Visible property,
            // so it needs MenuGraphics built first.
            get { return MenuGraphics.Visible; }
            set { MenuGraphics.Visible = value; }
        } //Should the menu be drawn?

        /// <summary>
        /// Mirrors DrawMenu for the game renderer: visibility lives on GraphicsEngine.Visible, so
        /// reading or setting this before Build has nothing to reach.
        /// </summary>
        public static bool DrawGame {
            get { return GraphicsEngine.Visible; }
            set { GraphicsEngine.Visible = value; }
        }//Should the game be drawn?

        /// <summary>
        /// These static flags start false, so nothing in the menu, game or storage branches of
        /// Update runs until some state sets them.
        /// </summary>
        public static bool UpdateMenu; //Should the menu be updating?
        public static bool UpdateGame; //Should the game be updating
        public static bool AllowInput; //Should player inputs be considered?
        public static bool UpdateStorage; //Should we update storage?

#endregion

#region Core Elements and Services

        public static GameEngine GameEngine;


        public static GameObjectManager GameObjectManager;


        public static UpdateManager UpdateManager;


        /// <summary>
        /// Both are copied in seconds from the UpdateState at the start of every Update and reset
        /// to zero by Build, so other code can read frame time without being passed the state.
        /// </summary>
        public static float TotalTimeElapsed;
        public static float TimeElapsed;


        public static GameWorld GameWorld;


        public static GlobalManager GlobalManager;


        public static StorageManager StorageManager;


        public static SharedScoreManager SharedScoreManager;


        public static LoaderManager LoaderManager;


        public static MenuManager MenuManager;


        public static MenuGraphics MenuGraphics;


        public static MenuBackground MenuBackground;


        public static MatchManager MatchManager;


        public static LevelAndDataManager LevelManager;


        public static ScoreEngine ScoreEngine;


        public static GameStateManager GameStateManager;


        public static AI.AIEngine AIEngine;


        public static PhysicsEngine PhysicsEngine;


        public static VoiceEngine VoiceEngine;


        public static GraphicsEngine GraphicsEngine;


        public static SoundEngine SoundEngine;


        public static MusicEngine MusicEngine;


        public static HUDEngine HUDEngine;


        public static VibeEngine VibeEngine;


        public static SessionManager SessionManager;


        public static TimerManager TimerManager;
        /// <summary>
        /// A second timer set that Update advances only inside the UpdateGame branch, while
        /// TimerManager advances every frame, menu or game.
        /// </summary>
        public static TimerManager GameTimerManager;


        public static Helpers Helpers;


        /// <summary>
        /// Set together with IsShuttingDown by StartShutdown.
        /// </summary>
        public static bool IsDisposed;

#endregion

        public static bool IsShuttingDown = false;

        /// <summary>
        /// Nothing in Core sets this; StartShutdown only raises IsShuttingDown.
        /// </summary>
        public static bool HasShutDown = false;

#region Build

        /// <summary>
        /// Stores the engine, borrows its UpdateManager and builds a fresh instance of each
        /// service. It does no initialisation, which is left to Initialize after every field
        /// exists.
        /// </summary>
        public static void Build(GameEngine gameEngine)
        {
            GameEngine = gameEngine;
            GameObjectManager = new GameObjectManager();
            UpdateManager = gameEngine.UpdateManager;
            TimeElapsed = 0;
            TotalTimeElapsed = 0;
            Helpers = new Helpers();
            StorageManager = new StorageManager();
            SharedScoreManager = new SharedScoreManager();
            LoaderManager = new LoaderManager(gameEngine);
            SessionManager = new SessionManager();
            TimerManager = new TimerManager();
            GameTimerManager = new TimerManager();
            GameWorld = new GameWorld();
            GlobalManager = new GlobalManager();
            GraphicsEngine = new GraphicsEngine();
            HUDEngine = new HUDEngine();
            SoundEngine = new SoundEngine();
            MusicEngine = new MusicEngine();
            VibeEngine = new VibeEngine();
            LevelManager = new LevelAndDataManager();
            MenuGraphics = new MenuGraphics();
            MenuBackground = new MenuBackground();
            MenuManager = new MenuManager();
            MatchManager = new MatchManager();
            ScoreEngine = new ScoreEngine();
            GameStateManager = new GameStateManager();
            AIEngine = new AI.AIEngine();
            PhysicsEngine = new PhysicsEngine();
            VoiceEngine = new VoiceEngine();
        }

#endregion

#region Initialize, Update, Draw and LoadContent

        /// <summary>
        /// Starts the services in a fixed order after Build; AllMenus is initialised before
        /// MenuManager, so the menu screens exist by the time the manager starts.
        /// </summary>
        public static void Initialize()
        {
            Helpers.Initialise();

            StorageManager.Initialize();
            GraphicsEngine.Initialize();
            HUDEngine.Initialize();
            MenuGraphics.Initialize();
            AllMenus.Initiallize();
            MenuManager.Initialize();
            PhysicsEngine.Initialize();
            ScoreEngine.Initialize();
            GameStateManager.Initialize();
            GlobalManager.Initialise();
            SoundEngine.Initiallize();
            MusicEngine.Initiallize();
        }


        /// <summary>
        /// Runs the frame in a fixed order, with always-on services first, then the flagged menu
        /// and game branches, then audio and vibration. GameStateManager updates before any flag is
        /// read, so a flag change made during that call applies in the same frame. The result is
        /// always FullUpdate60hz.
        /// </summary>
        public static UpdateFrequency Update(UpdateState updateState)
        {
            TimeElapsed = updateState.DeltaTimeSeconds;
            TotalTimeElapsed = updateState.TotalTimeSeconds;

            GameStateManager.Update(updateState);
            TimerManager.Update(updateState);
            Helpers.Update(updateState);

            if (UpdateStorage)
            {
                StorageManager.Update(updateState);
            }

            MatchManager.Update(updateState);

            //Update Services
            GraphicsEngine.Update(updateState);

            if (UpdateMenu)
            {
                MenuManager.Update(updateState);
                MenuGraphics.Update(updateState);
            }

            if (UpdateGame)
            {
                GameTimerManager.Update(updateState);
                AIEngine.Update(updateState);
                PhysicsEngine.Update(updateState);
                GameWorld.Update(updateState);
                HUDEngine.Update(updateState);
                ScoreEngine.Update(updateState);
            }

            GlobalManager.Update(updateState);

            SoundEngine.Update(updateState);
            MusicEngine.Update(updateState);
            VibeEngine.Update(updateState);

            return UpdateFrequency.FullUpdate60hz;
        }

        /// <summary>
        /// Runs before Update: queued game objects are initialised and loaded first, so they are
        /// ready before physics and world work that frame.
        /// </summary>
        public static void PreUpdate(UpdateState state)
        {
            GameObjectManager.PreUpdate(state);
            PhysicsEngine.PreUpdate();
            GameWorld.PreUpdate();
        }


        /// <summary>
        /// Runs the world before physics, the reverse of the order in PreUpdate.
        /// </summary>
        public static void PostUpdate(UpdateState state)
        {
            GameWorld.PostUpdate();
            PhysicsEngine.PostUpdate(state);
        }


        /// <summary>
        /// Only calls the PreDraw steps; whether the menu or game is drawn is decided by the
        /// Visible flags behind DrawMenu and DrawGame.
        /// </summary>
        public static void Draw(FrameState state)
        {
            Helpers.PreDraw(state);

            MenuGraphics.PreDraw(state);
            GraphicsEngine.PreDraw(state);
            GlobalManager.PreDraw(state);
        }


        public static void LoadContent(ContentState state)
        {
        }

#endregion

#region Shutdown
        /// <summary>
        /// Marks the engine as disposed and shutting down, moves the game into the Transition
        /// state, then fades announcements and stops the music. It does not set HasShutDown.
        /// </summary>
        public static void StartShutdown()
        {
            IsDisposed = true;
            IsShuttingDown = true;

            GameStateManager.SetGameState(GameState.Transition);

            GlobalManager.FadeOutAnnounces();
            MusicEngine.Shutdown();
        }

        #endregion
    }
}
