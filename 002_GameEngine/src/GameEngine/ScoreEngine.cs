/*
 * Tracks one match's statistics (hints, moves, time played, progress) and, when asked, passes them
 * to the active player's record and the shared score table. PrepareMatch resets the counters and
 * end conditions for a new match. Update adds time only while the game is in Play and the match is
 * Playing. CollectScores reports at most once per match, guarded by a flag that PrepareMatch
 * clears.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xen;

namespace GameEngine
{
	public class ScoreEngine : IUpdate
	{

		private bool scoreCollected;
		public bool puzzleSolved;

		public int hintsCounter;

        private long movesCounter;
        public long MovesCounter { get { return movesCounter; } set { movesCounter = value; } }

		public TimeSpan timePlayed;

		public TimeSpan timeLimit;
		public int scoreLimit;

		public float progressPercent;

        public int PreviousSecondsTaken;
        public int PreviousMovesMade;

        public string PreviousSecondsTakenGamertag;
        public string PreviousMovesMadeGamertag;
		public ScoreEngine()
		{

		}

		public void Initialize()
		{
			progressPercent = 0;
			
		}

		public void PrepareMatch()
		{
			scoreCollected = false;
			puzzleSolved = false;
			hintsCounter = 0;
			movesCounter = 0;
			progressPercent = 0;

			prepareEndConditions();
		}

		private void prepareEndConditions()
		{
			scoreLimit = int.MaxValue;
			// 365 × 24 = 8760 hours, one year, used together with int.MaxValue so neither limit is
			// reached in normal play.
			timeLimit = new TimeSpan(365 * 24, 0, 0);//one year in hours

			timePlayed = new TimeSpan(0);
		}

		public UpdateFrequency Update(UpdateState state)
		{
			UpdateTimePlayed(state);
			return UpdateFrequency.VariableTimeStep;
		}

		private void UpdateTimePlayed(UpdateState state)
		{
			// Both checks must pass, so time spent outside the Play state or a Playing match is
			// not counted.
			if (Core.GameStateManager.CurrentGameState == GameState.Play)
			{
				if (Core.MatchManager.MatchState == MatchStateInfo.Playing)
				{
					TimeSpan deltaTime = new TimeSpan(state.DeltaTimeTicks);
					timePlayed += deltaTime;
				}
			}
		}

		public void CollectScores()
		{
			if (!scoreCollected)
			{
				PlayerInformation playerInfo = Core.SessionManager.GetCurrentActivePlayer();
				// The player record receives time in fractional minutes, while the shared score
				// below receives whole seconds.
				playerInfo.UpdateInfo(MediaProvider.GetUsedMediaList(), timePlayed.TotalMinutes, puzzleSolved, hintsCounter, movesCounter, Core.MatchManager.Configuration.puzzleType, Core.MatchManager.Configuration.dificulty);

				// Casts truncate: 125.7 seconds is stored as 125, and movesCounter is narrowed
				// from long to int.
				bool newScore = Core.SharedScoreManager.UpdatePuzzleScore(MediaProvider.GetUsedMediaList(), Core.MatchManager.Configuration.dificulty, (int)timePlayed.TotalSeconds, (int)movesCounter, Core.SessionManager.GetCurrentActivePlayer().GamerTag, puzzleSolved);

				// Saves only when UpdatePuzzleScore reports a new score.
				if (newScore)
					Core.SharedScoreManager.SaveSharedScore();
				scoreCollected = true;
			}
		}

		public List<PlayerInformation> getWinningPlayers()
		{
			List<PlayerInformation> output = new List<PlayerInformation>();
			return output;
		}

		public List<PlayerInformation> getLosingPlayers()
		{
			List<PlayerInformation> output = new List<PlayerInformation>();
			return output;
		}
	}
}
