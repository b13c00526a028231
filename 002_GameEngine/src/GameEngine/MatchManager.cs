/*
 * Drives a match through its lifecycle by polling the global game state each frame and moving its
 * own MatchStateInfo value. The value goes from NotInMatch to PreStart once loading finishes, to
 * Playing when StartMatch is called, to Complete and Finished through their setters, and back to
 * NotInMatch on exit or restart. During the Load game state, Update waits for HUD announcements to
 * clear, prepares the level and scores once, waits briefly, then switches to Play and the in-game
 * menu. A Finished match seen in Play or Pause is exited to a menu. An ended match seen during a
 * menu transition or pause has its world cleared once, guarded by isCleanDone.
 */
using Xen;
using Microsoft.Xna.Framework;
using GameEngine.GlobalComponents;
using System.Collections.Generic;

namespace GameEngine
{
    public class MatchManager : IUpdate
    {
        private MatchStateInfo matchState = MatchStateInfo.NotInMatch;

        public MatchConfiguration Configuration;

        /// <summary>
        /// isPreparationDone makes PrepareMatch run once per load, and PreStartMatch clears it so
        /// the next load prepares again. isCleanDone starts true, so CleanMatch does nothing until
        /// a match has been prepared.
        /// </summary>
        private bool isPreparationDone = false;
        private bool isCleanDone = true;
        /// <summary>
        /// Set false by PrepareMatch and true by StartMatch. It decides whether scores are
        /// collected and whether ExitMatch goes to the post-game menu.
        /// </summary>
        private bool matchPlayed;

        /// <summary>
        /// Countdown in seconds between PrepareMatch and PreStartMatch; it goes negative to trigger
        /// the switch to Play.
        /// </summary>
        float timeToWaitAfterLoad;
        /// <summary>
        /// Seconds spent in the Load state while announcements block. It is reset to 0 on every
        /// frame in any other game state.
        /// </summary>
        float _loadTime;

        public MatchStateInfo MatchState
        {
            get { return matchState; }
        }

        public MatchManager()
        {
            Configuration = new MatchConfiguration();
        }

        public UpdateFrequency Update(UpdateState state)
        {

            #region Load to PreStart Match State
            if (Core.GameStateManager.CurrentGameState == GameState.Load)
            {
                _loadTime += state.DeltaTimeSeconds;
                if (HudAnnounce.IsAnyAnnounceRunning)
                {
                    HudAnnounce.GlobalAnnounceLock = true;
                    // After 1.5 s of waiting, announcements are faded out and the timer is set to
                    // -2, so if they are still running the next fade-out comes 3.5 s later.
                    if (_loadTime > 1.5f)
                    {
                        Core.GlobalManager.FadeOutAnnounces();
                        _loadTime = -2.0f;
                    }
                }
                else
                {
                    if (!isPreparationDone)
                    {
                        PrepareMatch();
                        timeToWaitAfterLoad = .3f; // just to let animations start
                    }
                    else if (timeToWaitAfterLoad < 0)
                    {
                        PreStartMatch();
                        HudAnnounce.GlobalAnnounceLock = false;
                    }
                    // This is decremented in the same frame PrepareMatch ran, so with 0.3 s at 60
                    // fps the value first checks below zero on the 19th frame after preparation,
                    // and PreStartMatch fires then.
                    timeToWaitAfterLoad -= state.DeltaTimeSeconds;
                }
            }
            else
            {
                _loadTime = 0.0f;
            }
            #endregion

            #region Match state verification - End
            // A Finished match is only acted on while playing or paused, so ExitMatch runs on the
            // first Update after MatchFinished in one of those states.
            if ((Core.GameStateManager.CurrentGameState == GameState.Play || Core.GameStateManager.CurrentGameState == GameState.Pause) && matchState == MatchStateInfo.Finished)
            {
                ExitMatch();
            }
            #endregion

            #region Match state verification - Exit
            // ExitMatch leaves the game in the Menu state, so this clean-up happens on a later
            // frame, when the game passes through TransitionToMenu or Pause with no match;
            // isCleanDone limits it to one ClearAndDispose.
            if ((Core.GameStateManager.CurrentGameState == GameState.TransitionToMenu || (Core.GameStateManager.CurrentGameState == GameState.Pause)) && matchState == MatchStateInfo.NotInMatch)
            {
                CleanMatch();
            }
            #endregion

            return UpdateFrequency.Step;
        }

        public void PrepareLoad()
        {
            Core.GameStateManager.SetGameState(GameState.Load);
        }

        public void PrepareMatch()
        {
            Core.LevelManager.PrepareMatch();
            isPreparationDone = true;
            isCleanDone = false;
            matchPlayed = false;
            
            Core.ScoreEngine.PrepareMatch();
        }

        public void StartMatch()
        {
            matchState = MatchStateInfo.Playing;
            matchPlayed = true;
            
        }

        public void RestartMatch()
        {
            if (matchPlayed)
            {
                Core.ScoreEngine.CollectScores();
            }
            matchState = MatchStateInfo.NotInMatch;
            // Copies the media ids currently in use into the configuration before the world is
            // cleared and the load menu is shown.
            Core.MatchManager.Configuration.RestartMediaIdList = new List<uint>(MediaProvider.GetUsedMediaList().ToArray());
            CleanMatch();
            Core.MenuManager.TransitionToMenu(AllMenus.LoadMenu, Core.MenuManager.CurrentScreen.activePlayer);
        }

        public void RestartAnotherMatch()
        {
            if (matchPlayed)
            {
                Core.ScoreEngine.CollectScores();
            }
            matchState = MatchStateInfo.NotInMatch;
            CleanMatch();
            // Unlike RestartMatch, this leaves RestartMediaIdList as it is and turns off gallery
            // play.
            Core.MatchManager.Configuration.PlayFromGallery = false;
            Core.MenuManager.TransitionToMenu(AllMenus.LoadMenu, Core.MenuManager.CurrentScreen.activePlayer);
        }

        public void MatchComplete()
        {
            matchState = MatchStateInfo.Complete;
        }

        public void MatchFinished()
        {
            matchState = MatchStateInfo.Finished;
        }

        public void PauseMatch()
        {
            Core.MenuManager.TransitionToMenu(AllMenus.PauseMenu, Core.MenuManager.CurrentScreen.activePlayer);
            Core.GameStateManager.SetGameState(GameState.Pause);
        }

        public void PauseMatchToOptions()
        {
            Core.MenuManager.TransitionToMenu(AllMenus.OptionsMenu, Core.MenuManager.CurrentScreen.activePlayer);
            Core.SoundEngine.PlaySound("MenuOptions");
            Core.GameStateManager.SetGameState(GameState.Pause);
        }

        public void ResumeMatch()
        {
            Core.MenuManager.TransitionToMenu(AllMenus.InGameMenu, Core.MenuManager.CurrentScreen.activePlayer);
            Core.GameStateManager.SetGameState(GameState.Play);
        }

        private void PreStartMatch()
        {
            Core.MenuManager.TransitionToMenu(AllMenus.InGameMenu, Core.MenuManager.CurrentScreen.activePlayer);
            Core.GameStateManager.SetGameState(GameState.Play);
            // PreStart lasts from the end of loading until StartMatch is called; the HUD timer
            // resets its fade to zero in this state.
            matchState = MatchStateInfo.PreStart;
            isPreparationDone = false;
        }

        private void ExitMatch()
        {
            // Set before choosing the menu so the Exit check in Update can clear the world on a
            // later frame.
            matchState = MatchStateInfo.NotInMatch;

            // if is not to return to the post game menu, go to mainmenu
            if (Configuration.puzzleType == PuzzleType.Gallery || !matchPlayed || Configuration.puzzleType == PuzzleType.Stats)
            {
                Core.MenuManager.TransitionToMenu(AllMenus.MainMenu, Core.MenuManager.CurrentScreen.activePlayer);
            }

            // else, go to the post game screen
            else
            {
                Core.MenuManager.TransitionToMenu(AllMenus.PostGameMenu, Core.MenuManager.CurrentScreen.activePlayer); 
                if (matchPlayed)
                {
                    Core.ScoreEngine.CollectScores();
                }
            }

            // Leaving Play and Pause stops the Finished check in Update from calling ExitMatch
            // again.
            Core.GameStateManager.SetGameState(GameState.Menu);
            
        }

        private void CleanMatch()
        {
            // Clean Scene objects
            if (!isCleanDone)
            {
                Core.GameWorld.ClearAndDispose();
                isCleanDone = true;
            }
        }

    }
}
