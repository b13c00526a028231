/*
 * In trial mode, once the total elapsed time passes 450 seconds, this pauses a running match and
 * sends the menu to the unlock screen. Until then it adds frame time to ElapsedTime during play,
 * menu and pause states. The static constructor fixes the trial media ID list and first ID.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;
using Xen;
using GameEngine;

namespace GameEngine
{
    public class TrialTimeComponent : GameObject
    {
        private const float TrialTime = 30;
        private const float TotalTimeLimit = 450;
		
		public static List<uint> TrialMediaIdList;
		public static uint TrialFirstMediaId;
		
		public static float ElapsedTime;

        public static bool HasTrialTimeEnded()
        {
            return Core.TotalTimeElapsed > TotalTimeLimit 
                && Guide.IsTrialMode;
        }

        public override UpdateFrequency Update(UpdateState state)
        {

            if (HasTrialTimeEnded())
            {

                // The named timer is reset each time this fires, so the pause and redirect recur
                // at most once every 5 s while the trial stays over.
                if (Core.TimerManager.getTime("TrialTimeComponent") > 5.0f)
                {
                    Core.TimerManager.resetTime("TrialTimeComponent");

                    if(Core.GameStateManager.CurrentGameState == GameState.Play)
                    {
                        Core.MatchManager.PauseMatch();
                    }
                    // Skipped when already on the unlock menu, so the transition is not queued
                    // again.
                    if(Core.MenuManager.CurrentScreen != AllMenus.UnlockMenu)
                    {
                        Core.MenuManager.TransitionToMenu(AllMenus.UnlockMenu, null);
                    }
                }
            }
            else
            {

                GameState currentState = Core.GameStateManager.CurrentGameState;
                if(currentState == GameState.Play || currentState == GameState.Menu || currentState == GameState.Pause)
                    ElapsedTime+= state.DeltaTimeSeconds;
            }

            return UpdateFrequency.Normal;
        }
		
		static TrialTimeComponent()
		{
			List<uint> pTrialMediaIdList = new List<uint>(10);
			pTrialMediaIdList.Add(17);
			pTrialMediaIdList.Add(22);
			pTrialMediaIdList.Add(51);
			pTrialMediaIdList.Add(61);
			pTrialMediaIdList.Add(86);
			pTrialMediaIdList.Add(92);
			pTrialMediaIdList.Add(106);
			pTrialMediaIdList.Add(107);
			pTrialMediaIdList.Add(109);
			pTrialMediaIdList.Add(139);
			TrialMediaIdList = pTrialMediaIdList;
			// This first ID is also in the list.
			TrialFirstMediaId = 109;
			
			ElapsedTime = 0.0f;
		}
		
    }
}
