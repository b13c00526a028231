/*
 * Base for the game's states; each one is entered, left and updated through these three members.
 */
using Xen;
using GameEngine.GameStates;

namespace GameEngine
{
    public abstract class GameState : IUpdate
    {
        /// <summary>
        /// One static instance per state, created once and shared, so code switches states by
        /// referring to these fields instead of creating new objects.
        /// </summary>
        public static GameStateIntro Intro = new GameStateIntro();
        public static GameStateMenu Menu = new GameStateMenu();
        public static GameStateLoad Load = new GameStateLoad();
        public static GameStatePlay Play = new GameStatePlay(); 
        public static GameStatePause Pause = new GameStatePause();
        public static GameStateTransition Transition = new GameStateTransition();
        public static GameStateTransitionToGame TransitionToGame = new GameStateTransitionToGame();
        public static GameStateTransitionToMenu TransitionToMenu = new GameStateTransitionToMenu();

        protected GameState()
        {
        }

        public abstract void Enter();
        public abstract void Leave();
        public abstract UpdateFrequency Update(UpdateState state);
    }
}
