/*
 * Runs the game's state machine: the current state is updated each frame, and requested changes
 * are queued with transition states slotted in ahead of the target. SetGameState builds the queue
 * and enters its head at once, and later entries are entered one by one through SetNextGameState,
 * which TransitionComponent calls when a fade finishes. Opening the Guide pushes the current state
 * back onto the front of the queue behind a transition and locks HUD announcements until the Guide
 * closes. Initialize must run before Update, which dereferences CurrentGameState.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;
using Xen;

namespace GameEngine
{
    public class GameStateManager : IUpdate
    {
        #region properties
        /// <summary>
        /// Pending states in order; index 0 is the next state SetNextGameState enters, and
        /// NextGameState reads it without removing it.
        /// </summary>
        private readonly List<GameState> _nextGameStateList;

        private bool _wasGuideVisible;
        private bool _previousAnnounceLock;

        public GameState CurrentGameState { get; private set; }
        public GameState PreviousGameState { get; private set; }
        public GameState NextGameState { get { return _nextGameStateList.Count > 0 ? _nextGameStateList[0] : null; } }

        /// <summary>
        /// Cleared at the start of each Update and set by SetNextGameState, so it stays true until
        /// the next Update after any state is entered.
        /// </summary>
        public bool HasGameStateChanged { get; private set; }
        #endregion


        public GameStateManager()
        {
            _nextGameStateList = new List<GameState>();
        }


        #region Main Functions
        public void Initialize()
        {
            CurrentGameState = GameState.Intro;
            CurrentGameState.Enter();
            PreviousGameState = CurrentGameState;
        }

        public UpdateFrequency Update(UpdateState state)
        {
            UpdateGuideState(state);

            // Cleared before the current state updates, so a change that state makes this frame
            // stays flagged for later readers such as TransitionComponent, which holds off
            // advancing while it is set.
            HasGameStateChanged = false;

            CurrentGameState.Update(state);

            return UpdateFrequency.FullUpdate60hz;
        }
        #endregion

        private void UpdateGuideState(UpdateState state)
        {
            // Acts only on the frame the Guide becomes visible, so the queue is not rebuilt on
            // every frame it stays open.
            if (Guide.IsVisible && !_wasGuideVisible)
            {
                _previousAnnounceLock = GlobalComponents.HudAnnounce.GlobalAnnounceLock;
                GlobalComponents.HudAnnounce.GlobalAnnounceLock = true;

                // No requeue during Transition, Intro or the UnlockMenu screen, though the
                // announce lock is still taken.
                if (CurrentGameState != GameState.Transition && CurrentGameState != GameState.Intro && Core.MenuManager.CurrentScreen != AllMenus.UnlockMenu)
                {
                    _nextGameStateList.Insert(0, CurrentGameState);

                    if (CurrentGameState == GameState.Load ||
                        CurrentGameState == GameState.TransitionToGame ||
                        CurrentGameState == GameState.TransitionToMenu)
                    {
                        //no adjust needed
                    }
                    else if (CurrentGameState == GameState.Play)
                    {
                        _nextGameStateList.Insert(0, GameState.TransitionToGame);
                    }
                    else
                    {
                        _nextGameStateList.Insert(0, GameState.TransitionToMenu);
                    }

                    // Prepending in reverse leaves Transition first. Example: in Play with an
                    // empty queue the list becomes [Transition, TransitionToGame, Play]; the call
                    // below enters Transition and leaves [TransitionToGame, Play], and
                    // TransitionComponent holds Transition while the Guide stays visible.
                    _nextGameStateList.Insert(0, GameState.Transition);

                    //HACK: Modifying nextgamestate before guide-menu appears
                    SetNextGameState();
                }
            }
            else if (!Guide.IsVisible && _wasGuideVisible)
            {
                //Restore announce lock
                GlobalComponents.HudAnnounce.GlobalAnnounceLock = _previousAnnounceLock;
            }

            _wasGuideVisible = Guide.IsVisible;
        }

        #region Game State Manipulation

        /// <summary>
        /// Appends the steps for the target, then enters the queue's head. Load gives [Transition,
        /// Load]; Play gives [Transition, TransitionToGame, Play], without the Transition when
        /// coming from Load; Pause, or Menu when not leaving Pause, gives [Transition,
        /// TransitionToMenu, target]; anything else is queued alone. Entries already queued stay
        /// ahead of these.
        /// </summary>
        public void SetGameState(GameState newGameState)
        {
            if (newGameState == GameState.Load)
            {
                _nextGameStateList.Add(GameState.Transition);
            }
            else if (newGameState == GameState.Play)
            {
                if (CurrentGameState != GameState.Load) _nextGameStateList.Add(GameState.Transition); // Removed transition when loading puzzle from menu, because the initial puzzle image displayed then is always blank
                _nextGameStateList.Add(GameState.TransitionToGame);
            }
            else if (newGameState == GameState.Pause || (newGameState == GameState.Menu && CurrentGameState != GameState.Pause))
            {
                _nextGameStateList.Add(GameState.Transition);
                _nextGameStateList.Add(GameState.TransitionToMenu);
            }
            else
            {
                //no adjust needed
            }

            _nextGameStateList.Add(newGameState);

            SetNextGameState();
        }

        /// <summary>
        /// Returns early on an empty queue. Leave runs on the old state before Enter on the new
        /// one, and the entry is removed only after Enter, so NextGameState still returns it during
        /// Enter.
        /// </summary>
        public void SetNextGameState()
        {
            //check if there is any queued states left
            if (_nextGameStateList.Count < 1) return;

            PreviousGameState = CurrentGameState;
            CurrentGameState.Leave();
            CurrentGameState = _nextGameStateList[0];
            CurrentGameState.Enter();
            _nextGameStateList.RemoveAt(0);

            HasGameStateChanged = true;
        }
        #endregion
    }
}
