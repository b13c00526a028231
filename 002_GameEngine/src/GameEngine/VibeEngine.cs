/*
 * Drives gamepad rumble for local players. Each player holds a list of timed Vibe entries. Every
 * update counts them down, drops expired ones, sums the remaining slow and fast strengths and
 * sends the totals to that player's pad. When vibeEngineEnabled is false, entries still count down
 * and expire, but every local pad is set to zero.
 */
using Microsoft.Xna.Framework.Input;
using Xen;
using System;
using Microsoft.Xna.Framework;

namespace GameEngine
{
	public class VibeEngine : IUpdate
	{
		public bool vibeEngineEnabled;
		float lastSlowVibe;
		float lastFastVibe;

		public VibeEngine()
		{
			vibeEngineEnabled = true;
            lastSlowVibe = 0;
            lastFastVibe = 0;
		}

		public void PrepareMatch()
		{
			ClearVibrations();
		}

		public void AddVibration(PlayerInformation player, float slowVibe, float fastVibe, float seconds)
		{
            // Update only drives local players' pads, so a remote player is rejected with an
            // exception.
            if (!player.IsLocal)
                throw new Exception("VibeEngine: Not Local Player");

			// Vibe's constructor takes fast before slow, the reverse of this method's parameters.
			Vibe vibe = new Vibe(fastVibe, slowVibe, seconds);

			player.VibeList.Add(vibe);
		}

		public void ClearVibrations()
		{
            foreach (PlayerInformation playerI in Core.SessionManager.LocalPlayers)
                playerI.VibeList.Clear();
		}

		public UpdateFrequency Update(UpdateState state)
		{
            //For each player
            foreach (PlayerInformation playerI in Core.SessionManager.LocalPlayers)
            {
                //Update time
                foreach (Vibe vibe in playerI.VibeList)
                {
                    vibe.Update(state);
                }
                // Removal uses an index loop and steps i back after RemoveAt, so the entry shifted
                // into slot i is not skipped.
                for (int i = 0; i < playerI.VibeList.Count; i++)
                {
                    //remove one off vibes
                    if (playerI.VibeList[i].seconds < 0)
                    {
                        playerI.VibeList.RemoveAt(i);
                        i--;
                    }
                }
            }
            //Apply all local players vibe
            if (vibeEngineEnabled)
            {
                foreach (PlayerInformation playerI in Core.SessionManager.LocalPlayers)
                {
                    // Overlapping vibrations add up; e.g. slow strengths of 0.5 and 0.7 give 1.2,
                    // passed to SetVibration without clamping here.
                    float slow = 0;
                    float fast = 0;
                    foreach (Vibe vibe in playerI.VibeList)
                    {
                        slow += vibe.slowVibe;
                        fast += vibe.fastVibe;
                    }
                    

                    GamePad.SetVibration(playerI.PlayerIndex, slow, fast);
                }
            }
            else
            {
                foreach (PlayerInformation playerI in Core.SessionManager.LocalPlayers)
                    GamePad.SetVibration(playerI.PlayerIndex, 0, 0);
            }
            return UpdateFrequency.Normal;
		}
	}

	public class Vibe : IUpdate
	{
		public float fastVibe;
		public float slowVibe;

		/// <summary>
		/// Remaining duration; VibeEngine removes the entry once it drops below zero.
		/// </summary>
		public float seconds;

        public Vibe(float fastVibe_, float slowVibe_, float seconds_)
		{
			fastVibe = fastVibe_;
			slowVibe = slowVibe_;
			seconds = seconds_;
		}

        public UpdateFrequency Update(UpdateState state)
		{
			seconds -= state.DeltaTimeSeconds;
			return UpdateFrequency.Normal;
		}
	}
}
