/*
 * Player statistics: running totals, details of the last puzzle played, media IDs that have been
 * solved, and best records per puzzle. A puzzle is identified by its difficulty together with its
 * set of media IDs. UpdateScore records one finished puzzle and, if it was solved, updates the
 * best record through UpdatePuzzleScore. Merge combines another score object into this one by
 * keeping the larger value of each total and the best per-puzzle records.
 */
using System.Collections.Generic;

namespace GameEngine
{
	public class PlayerScore
	{
		public long PuzzlesPlayed = 0;
		public long PuzzlesSolved = 0;
		public long HintsUsed = 0;
		public long MovesPerformed = 0;
		public long EasySolved = 0;
		public long NormalSolved = 0;
		public long HardSolved = 0;
		public double TimePlayedInMinutes = 0; 
		
		public long LastPuzzleMovesPerformed = 0;
		public long LastPuzzleHintsUsed = 0;
		public Dificulty LastPuzzleDificulty = Dificulty.Easy;
		public PuzzleType LastPuzzleType = PuzzleType.Simple;
		public bool LastPuzzleSolved = false;

		public double LastPuzzleTimeTakenInMinutes = 0;

		/// <summary>
		/// Solved media IDs without duplicates; UpdateScore puts new IDs at the front, while Merge
		/// appends them at the end.
		/// </summary>
		public List<uint> SolvedMediaIDList = new List<uint>();

		public List<PuzzleScore> ScoreList= new List<PuzzleScore>();

		public PlayerScore() { }



		public void UpdateScore(List<uint> usedMediaID, PuzzleType puzzleType, double timeTakenInMinutes, Dificulty dificulty, bool puzzleSolved, int hintsCounter, long movesPerformed)
		{
			LastPuzzleMovesPerformed = movesPerformed;
			LastPuzzleHintsUsed = hintsCounter;
			LastPuzzleDificulty = dificulty;
			LastPuzzleSolved = puzzleSolved;
			LastPuzzleTimeTakenInMinutes = timeTakenInMinutes;
			LastPuzzleType = puzzleType;

			// Puzzles played Stats
			PuzzlesPlayed++;
			if (puzzleSolved)
			{
				PuzzlesSolved++;

				switch (dificulty)
				{
					case Dificulty.Easy:
						EasySolved++;
						break;
					case Dificulty.Normal:
						NormalSolved++;
						break;
					case Dificulty.Hard:
						HardSolved++;
						break;
				}

				foreach (uint id in usedMediaID)
				{
					if (!SolvedMediaIDList.Contains(id))
					{
						// Inserting at index 0 keeps the most recently solved IDs first.
						SolvedMediaIDList.Insert(0, id);
					}
				}
			}

			// Global Stats
			TimePlayedInMinutes += timeTakenInMinutes;
			MovesPerformed += movesPerformed;
			HintsUsed += hintsCounter;

			// Puzzle Stats
			if (puzzleSolved) UpdatePuzzleScore(usedMediaID, dificulty, (int)(timeTakenInMinutes * 60), (int)movesPerformed);
		}

		public PuzzleScore GetPuzzleScore(List<uint> mediaIdList, Dificulty dificulty)
		{
			// A sorted copy makes the match independent of order, so [7, 3] and [3, 7] both become
			// [3, 7], and the caller's list is left unchanged.
			List<uint> mediaIdListNew = new List<uint>(mediaIdList.ToArray());
			mediaIdListNew.Sort();

			foreach (PuzzleScore score in ScoreList)
			{
				// The stored list is compared element by element, so a match needs it in the same
				// ascending order and with the same count, duplicates included.
				if (score.Difficulty == dificulty && mediaIdListNew.Count == score.MediaIdList.Count)
				{
					bool equal = true;
					for (int i=0; i<mediaIdListNew.Count; i++)
					{
						if (mediaIdListNew[i]!=score.MediaIdList[i])
						{
							equal = false;
							break;
						}
					}
					if (equal) return score;
				}
			}

			// Null means no record exists yet for this difficulty and media set.
			return null;
		}

		public void UpdatePuzzleScore(List<uint> mediaIdList, Dificulty dificulty, int secondsTaken, int movesMade)
		{
			PuzzleScore score = GetPuzzleScore(mediaIdList, dificulty);

			if (score == null)
			{
				score = new PuzzleScore(mediaIdList, dificulty, secondsTaken, movesMade);
				ScoreList.Add(score);
			}
			else
			{
				// The best time and the fewest moves are kept separately: a stored 120 s / 40
				// moves with a new 100 s / 50 moves becomes 100 s / 40 moves.
				if (score.SecondsTaken > secondsTaken)
				{
					score.SecondsTaken = secondsTaken;
				}
				if (score.MovesMade > movesMade)
				{
					score.MovesMade = movesMade;
				}
			}
		}

		public void Merge(PlayerScore scoreInformation)
		{
			foreach (PuzzleScore scoreCheck in scoreInformation.ScoreList)
			{
				UpdatePuzzleScore(scoreCheck.MediaIdList, scoreCheck.Difficulty, scoreCheck.SecondsTaken, scoreCheck.MovesMade);
			}
			// Totals take the larger of the two values rather than their sum, so merging the same
			// data twice does not double it.
			if (scoreInformation.PuzzlesPlayed > PuzzlesPlayed) PuzzlesPlayed = scoreInformation.PuzzlesPlayed;
			if (scoreInformation.PuzzlesSolved > PuzzlesSolved) PuzzlesSolved = scoreInformation.PuzzlesSolved;
			if (scoreInformation.HintsUsed > HintsUsed) HintsUsed = scoreInformation.HintsUsed;
			if (scoreInformation.MovesPerformed > MovesPerformed) MovesPerformed = scoreInformation.MovesPerformed;
			if (scoreInformation.EasySolved > EasySolved) EasySolved = scoreInformation.EasySolved;
			if (scoreInformation.NormalSolved > NormalSolved) NormalSolved = scoreInformation.NormalSolved;
			if (scoreInformation.HardSolved > HardSolved) HardSolved = scoreInformation.HardSolved;
			if (scoreInformation.TimePlayedInMinutes > TimePlayedInMinutes) TimePlayedInMinutes = scoreInformation.TimePlayedInMinutes;

			foreach (uint mediaId in scoreInformation.SolvedMediaIDList)
			{
				if (!SolvedMediaIDList.Contains(mediaId))
				{
					SolvedMediaIDList.Add(mediaId);
				}
			}
		}
	}
}
